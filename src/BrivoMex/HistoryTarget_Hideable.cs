/*
 * Reads the hideable block's state field directly when capturing. Restores it by calling SetState
 * rather than assigning the field.
 */
using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	///   Records and restores the state of a hideable block.
	/// </summary>
	public class HistoryTarget_Hideable : HistoryTarget {

		private BlockHideable block;

		protected override void Awake() {
			base.Awake();
			block = GetComponent<BlockHideable>();
		}

		public override HistoryItem Capture() {
			return new HistoryItem_Hideable(index){
				state = block.state
			};
		}

		public override void Restore(HistoryItem pItem) {
			base.Restore(pItem);

			HistoryItem_Hideable item = pItem as HistoryItem_Hideable;
			block.SetState(item.state);
		}
	}
}
