/*
 * Wraps the Jelly_Bubbles on the same object, letting it fill and reapply its floating flag and
 * float speed through History_Get and History_Set.
 */
using UnityEngine;

namespace BrivoMex
{
	public class HistoryTarget_JellyBubbles : HistoryTarget {

		private Jelly_Bubbles bubbles;

		protected override void Awake() {
			base.Awake();
			bubbles = GetComponent<Jelly_Bubbles>();
		}

		public override HistoryItem Capture() {
			HistoryItem_JellyBubbles item = new HistoryItem_JellyBubbles(index);
			bubbles.History_Get(ref item);
			return item;
		}

		public override void Restore(HistoryItem pItem) {
			base.Restore(pItem);

			HistoryItem_JellyBubbles item = pItem as HistoryItem_JellyBubbles;
			bubbles.History_Set(item);
		}
	}
}
