/*
 * Captures only a reference to the manager's current jelly. Restore passes it to manager.Set
 * rather than assigning the field, so whatever Set does on selection runs again.
 */
using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	///   Records and restores which jelly the manager has selected.
	/// </summary>
	public class HistoryTarget_JellyManager : HistoryTarget {

		private JellyManager manager;

		protected override void Awake() {
			base.Awake();
			manager = GetComponent<JellyManager>();
		}

		public override HistoryItem Capture() {
			return new HistoryItem_JellyManager(index){
				jelly = manager.jelly
			};
		}

		public override void Restore(HistoryItem pItem) {
			base.Restore(pItem);

			HistoryItem_JellyManager item = pItem as HistoryItem_JellyManager;
			manager.Set(item.jelly);
		}
	}
}
