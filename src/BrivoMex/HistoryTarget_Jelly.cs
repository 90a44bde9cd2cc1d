/*
 * Wraps the Jelly on the same object. Capture lets the jelly fill position, rotation, flags and
 * passenger data; Restore hands the item back to its History_Set.
 */
using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	///   Records and restores the state of a jelly.
	/// </summary>
	public class HistoryTarget_Jelly : HistoryTarget {

		private Jelly jelly;

		protected override void Awake() {
			base.Awake();
			jelly = GetComponent<Jelly>();
		}

		public override HistoryItem Capture() {
			HistoryItem_Jelly item = new HistoryItem_Jelly(index);
			jelly.History_Get(ref item);
			return item;
		}

		public override void Restore(HistoryItem pItem) {
			base.Restore(pItem);

			HistoryItem_Jelly item = pItem as HistoryItem_Jelly;
			jelly.History_Set(item);
		}
	}
}
