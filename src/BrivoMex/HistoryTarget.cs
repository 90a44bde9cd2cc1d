using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	///   Base for objects whose state is captured and restored by the HistoryManager.
	/// </summary>
	public abstract class HistoryTarget : MonoBehaviour {

		/// <summary>
		/// Slot in the manager's target list, assigned in Start.
		/// </summary>
		protected int index;

		protected virtual void Awake() {
		}

		protected virtual void Start() {
			// Registered in Start so the manager has set the play globals in its Awake first.
			index = PlayGlobal.history.Register(this);
		}

		protected virtual void OnDestroy() {
		}

		/// <summary>
		/// The base records nothing and returns null; subclasses return their own item type.
		/// </summary>
		public virtual HistoryItem Capture() { 
			return null;
		}

		public virtual void Restore(HistoryItem pItem) { 
		}
	}
}
