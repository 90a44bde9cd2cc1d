using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	///   Records and restores whether a trigger button is on.
	/// </summary>
	public class HistoryTarget_Button : HistoryTarget {

		private TriggerButton button;

		protected override void Awake() {
			base.Awake();

			button = GetComponent<TriggerButton>();
		}

		public override HistoryItem Capture() {
			return new HistoryItem_Button(index){
				on = button.on
			};
		}

		public override void Restore(HistoryItem pItem) {
			base.Restore(pItem);
			
			// The cast gives null for an item of another type, so items must reach only the target
			// that made them.
			HistoryItem_Button item = pItem as HistoryItem_Button;
			
			button.Set(item.on);
		}
	}
}
