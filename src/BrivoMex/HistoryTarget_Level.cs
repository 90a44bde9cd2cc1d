/*
 * Works through the global level rather than a component on its own object. Capture builds a new
 * Orientation from the current matrix instead of keeping the live object, and Restore writes that
 * matrix back with SetMatrix.
 */
using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	///   Records and restores the orientation of the level.
	/// </summary>
	public class HistoryTarget_Level : HistoryTarget {
	
		protected override void Awake() {
			base.Awake();
		}

		public override HistoryItem Capture() {
			return new HistoryItem_Level(index){
				orientation = new Orientation(PlayGlobal.level.orientation.matrix)
			};
		}

		public override void Restore(HistoryItem pItem) {
			base.Restore(pItem);

			HistoryItem_Level item = pItem as HistoryItem_Level;
			PlayGlobal.level.orientation.SetMatrix(item.orientation.matrix);
		}
	}
}
