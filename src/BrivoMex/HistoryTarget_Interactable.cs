/*
 * Wraps the Interactable on the same object. On capture, that Interactable fills position, flags,
 * state and passenger data into the item; on restore, the whole item goes back through its
 * History_Set.
 */
using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	///   Records and restores the state of an interactable object.
	/// </summary>
	public class HistoryTarget_Interactable : HistoryTarget {

		private Interactable interactable;

		protected override void Awake() {
			base.Awake();
			interactable = GetComponent<Interactable>();
		}

		public override HistoryItem Capture() {
			HistoryItem_Interactable item = new HistoryItem_Interactable(index);
			interactable.History_Get(ref item);
			return item;
		}

		public override void Restore(HistoryItem pItem) {
			base.Restore(pItem);

			// The item carries this target's index, so HistoryManager only routes
			// HistoryItem_Interactable records here.
			HistoryItem_Interactable item = pItem as HistoryItem_Interactable;
			interactable.History_Set(item);
		}
	}
}
