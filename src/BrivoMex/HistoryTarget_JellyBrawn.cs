/*
 * Wraps the Jelly_Brawn on the same object, letting it fill and reapply its special flag through
 * History_Get and History_Set.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_JellyBrawn : HistoryTarget {
		
		private Jelly_Brawn brawn;

		protected override void Awake() {
			base.Awake();
			brawn = GetComponent<Jelly_Brawn>();
		}

		public override HistoryItem Capture() {
			HistoryItem_JellyBrawn item = new HistoryItem_JellyBrawn(index);
			brawn.History_Get(ref item);
			return item;
		}

		public override void Restore(HistoryItem pItem) {
			base.Restore(pItem);

			HistoryItem_JellyBrawn item = pItem as HistoryItem_JellyBrawn;
			brawn.History_Set(item);
		}
	}
}
