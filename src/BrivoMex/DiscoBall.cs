using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// Lasers a jelly picked out by a filter; it needs a grid object that is added to the level
	/// grid, and a laser emitter among its children.
	/// </summary>
	[RequireComponent(typeof(GridObject))]
	[RequireComponent(typeof(Snappable))]
	public class DiscoBall : MonoBehaviour {

		private GridObject grid;
		private LaserEmitter emitter;
		private Jelly jelly;

		public DiscoBall() {
		}

		private void Awake() {
			grid = GetComponent<GridObject>();
			emitter = GetComponentInChildren<LaserEmitter>();

			Events_Set();
		}
		
		private void Start() {
			// Added in Start so the level and its grid exist before registration.
			PlayGlobal.level.grid.Add(grid);
		}
		
		/// <summary>
		///   Keeps the emitter aimed at the targeted jelly.
		/// </summary>
		private void Update() {
			// Unity's null check, so a destroyed jelly also stops the tracking.
			if (jelly) {
				emitter.transform.LookAt(jelly.position);
			}
		}
		
		private void OnDestroy() {
			Events_Clear();
		}

		/// <summary>
		///   Aims the emitter at the jelly and starts charging the laser.
		/// </summary>
		public void Strike(Jelly oJelly) {
			jelly = oJelly;
			emitter.transform.LookAt(jelly.position);
			emitter.Set(LaserEmitter.State.Charging);
		}

		private void Events_Set() {
			EventManager.AddListener("JELLY_SAVED", new EventManager.EventDelegate(Event_Jelly_Saved));
		}

		private void Events_Clear() {
			// Removal builds a new delegate for the same method, which still matches the one added
			// in Events_Set.
			EventManager.RemoveListener("JELLY_SAVED", new EventManager.EventDelegate(Event_Jelly_Saved));
		}
		
		/// <summary>
		///   Once a jelly is saved, drop the target and switch the laser off.
		/// </summary>
		private void Event_Jelly_Saved(object pData) {
			jelly = null;
			emitter.Set(LaserEmitter.State.Off);
		}
	}
}
