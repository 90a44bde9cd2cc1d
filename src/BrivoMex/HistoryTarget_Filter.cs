/*
 * Filter adds this component in its own Awake, so every filter registers for undo. The filter
 * itself copies its state index, time and Idle or Waiting state into and out of the item.
 */
using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	///   Records and restores the state of a filter.
	/// </summary>
	public class HistoryTarget_Filter : HistoryTarget {

		private Filter filter;

		protected override void Awake() {
			base.Awake();
			filter = GetComponent<Filter>();
		}

		public override HistoryItem Capture() {
			HistoryItem_Filter item = new HistoryItem_Filter(index);
			filter.History_Get(ref item);
			return item;
		}

		public override void Restore(HistoryItem pItem) {
			base.Restore(pItem);

			HistoryItem_Filter item = pItem as HistoryItem_Filter;
			filter.History_Set(item);
		}
	}
}
