/*
 * Wraps the Jelly_Bianca on the same object, letting it fill and reapply its sticking flag through
 * History_Get and History_Set.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_JellyBianca : HistoryTarget {
		
		private Jelly_Bianca bianca;

		protected override void Awake() {
			base.Awake();
			bianca = GetComponent<Jelly_Bianca>();
		}

		public override HistoryItem Capture() {
			HistoryItem_JellyBianca item = new HistoryItem_JellyBianca(index);
			bianca.History_Get(ref item);
			return item;
		}

		public override void Restore(HistoryItem pItem) {
			base.Restore(pItem);

			HistoryItem_JellyBianca item = pItem as HistoryItem_JellyBianca;
			bianca.History_Set(item);
		}
	}
}
