/*
 * Passes the global play camera's own History_Get and History_Set the item, under the index this
 * target received when it registered.
 */
using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	///   Records and restores the play camera.
	/// </summary>
	public class HistoryTarget_Camera : HistoryTarget {

		protected override void Awake() {
			base.Awake();
		}

		public override HistoryItem Capture() {
			HistoryItem_Camera item = new HistoryItem_Camera(index);
			
			// The camera fills the item's bank and target fields in place.
			PlayGlobal.camera.History_Get(ref item);
			return item;
		}

		public override void Restore(HistoryItem pItem) {
			base.Restore(pItem);

			HistoryItem_Camera item = pItem as HistoryItem_Camera;
			PlayGlobal.camera.History_Set(item);
		}
	}
}
