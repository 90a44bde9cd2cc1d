/*
 * Copies the trigger's active and occupied flags, its occupier and its affector straight from its
 * fields. On restore they are assigned back in the same way, with no method on the trigger called.
 */
using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	///   Records and restores whether a trigger is active and what occupies it.
	/// </summary>
	public class HistoryTarget_Trigger : HistoryTarget {
	
		private Trigger trigger;
		
		protected override void Awake() {
			base.Awake();
			trigger = GetComponent<Trigger>();
		}
		
		public override HistoryItem Capture() {
			return new HistoryItem_Trigger(index){
				active = trigger.active,
				occupied = trigger.occupied,
				occupier = trigger.occupier,
				affector = trigger.affector
			};
		}
		
		public override void Restore(HistoryItem pItem) {
			base.Restore(pItem);

			HistoryItem_Trigger item = pItem as HistoryItem_Trigger;
			// Plain field writes: nothing that a setter or event might do on the trigger runs
			// during undo.
			trigger.active = item.active;
			trigger.occupied = item.occupied;
			trigger.occupier = item.occupier;
			trigger.affector = item.affector;
		}
	}
}
