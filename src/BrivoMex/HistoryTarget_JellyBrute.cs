/*
 * Wraps the Jelly_Brute on the same object, letting it fill and reapply its special flag through
 * History_Get and History_Set.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_JellyBrute : HistoryTarget {
		
		private Jelly_Brute brute;

		protected override void Awake() {
			base.Awake();
			brute = GetComponent<Jelly_Brute>();
		}

		public override HistoryItem Capture() {
			HistoryItem_JellyBrute item = new HistoryItem_JellyBrute(index);
			brute.History_Get(ref item);
			return item;
		}

		public override void Restore(HistoryItem pItem) {
			base.Restore(pItem);

			HistoryItem_JellyBrute item = pItem as HistoryItem_JellyBrute;
			brute.History_Set(item);
		}
	}
}
