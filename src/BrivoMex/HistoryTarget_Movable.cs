/*
 * Wraps the BlockMovable on the same object. The block fills position, state, timers, marker index
 * and the current move's endpoints, ease and wait time, and History_Set puts them back.
 */
using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	///   Records and restores the state of a movable block.
	/// </summary>
	public class HistoryTarget_Movable : HistoryTarget {

		private BlockMovable block;

		protected override void Awake() {
			base.Awake();
			block = GetComponent<BlockMovable>();
		}

		public override HistoryItem Capture() {
			HistoryItem_Movable item = new HistoryItem_Movable(index);
			block.History_Get(ref item);
			return item;
		}

		public override void Restore(HistoryItem pItem) {
			base.Restore(pItem);

			HistoryItem_Movable item = pItem as HistoryItem_Movable;
			block.History_Set(item);
		}
	}
}
