/*
 * Each HistoryTarget registers in its Start and receives its list position as an index. Capture
 * asks every target for an item and appends the items as one snapshot. Restore pops the newest
 * snapshot and hands each item back to the target at that item's targetIndex. The first snapshot
 * is taken when "Scene_Loaded" fires, so Restore has a base to stop at. Listeners learn of undo
 * start, undo completion and any change to the stack through three events registered here.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex
{
	/// <summary>
	///   Keeps snapshots of all registered history targets so the level can be undone.
	/// </summary>
	public class HistoryManager : MonoBehaviour {

		public const string EVENT_CHANGED = "HISTORY CHANGED";

		/// <summary>
		/// Ordered oldest to newest; the last entry is what Restore applies next.
		/// </summary>
		public List<HistorySnapshot> snapshots = new List<HistorySnapshot>();

		private EventObject eventUndoStarted;
		private EventObject eventUndoCompleted;
		private EventObject eventChanged;
		/// <summary>
		/// Targets are only ever appended, so the index each one receives stays valid for the life
		/// of the manager.
		/// </summary>
		private List<HistoryTarget> targets = new List<HistoryTarget>();

		public void Awake() {
			// Set in Awake so that targets can reach the manager when they register in their
			// Start.
			PlayGlobal.history = this;

			Events_Set();
		}
		
		public void OnDestroy() {
			Events_Clear();
		}

		public int Register(HistoryTarget pTarget) {
			// The index is the count before adding: the third target gets 2.
			int index = targets.Count;
			targets.Add(pTarget);
			return index;
		}

		public void Capture() {
			HistorySnapshot sn = new HistorySnapshot();
			sn.time = Time.timeSinceLevelLoad;
			
			for (int i = 0; i < targets.Count; i++) {
				HistoryItem it = targets[i].Capture();
				sn.items.Add(it);
			}
			snapshots.Add(sn);
			
			eventChanged.Call();
		}

		/// <summary>
		/// pCookieDefisit is taken off level.undos; Save passes 0 so its undos cost nothing.
		/// </summary>
		public bool Restore(int pCookieDefisit) {
			bool restored = false;

			// With two snapshots, the newest is popped and applied, which leaves one, and later
			// calls return false; the oldest snapshot is never popped or applied here.
			if (snapshots.Count > 1) {
				PlayGlobal.audio.PlayClip("REWIND", "SFX");
				
				eventUndoStarted.Call();

				PlayGlobal.level.undos -= pCookieDefisit;
				
				PlayGlobal.level.statistics.undos++;
				
				HistorySnapshot sn = snapshots[snapshots.Count - 1];
				if (snapshots.Count > 1) {
					snapshots.RemoveAt(snapshots.Count - 1);
				}
				
				// Each item is routed by its own targetIndex rather than by its position in the
				// snapshot.
				for (int i = 0; i < sn.items.Count; i++) {
					targets[sn.items[i].targetIndex].Restore(sn.items[i]);
				}
				sn = null;

				// The started event fires before any target changes, and these two fire only after
				// every item is applied.
				eventUndoCompleted.Call();
				eventChanged.Call();

				restored = true;
			}

			return restored;
		}

		/// <summary>
		///   Undoes until the jellies are safe or nothing is left to undo.
		/// </summary>
		public void Save() {
			// At least one undo is tried even when the jellies are already safe, because safe is
			// only checked after Restore.
			bool safe = false;
			bool success = true;
			// Ends once the jellies are safe or Restore returns false with a single snapshot left.
			while (safe == false && success) {
				success = PlayGlobal.history.Restore(0);
				safe = PlayGlobal.level.jellies.Safe();
			}
		}

		public HistoryTarget Get(int pIndex) {
			return targets[pIndex];
		}

		private void Events_Set() {
			EventManager.AddListener("Scene_Loaded", Event_Loaded);
			eventUndoStarted = EventManager.RegisterEvent("LEVEL_UNDO_STARTED");
			eventUndoCompleted = EventManager.RegisterEvent("LEVEL_UNDO");
			eventChanged = EventManager.RegisterEvent(EVENT_CHANGED);
		}
		
		private void Events_Clear() {
			EventManager.RemoveListener("Scene_Loaded", Event_Loaded);
			EventManager.Remove("LEVEL_UNDO_STARTED");
			EventManager.Remove("LEVEL_UNDO");
			EventManager.Remove(EVENT_CHANGED);
		}

		/// <summary>
		/// Records the starting state of the level as the base snapshot.
		/// </summary>
		private void Event_Loaded(object pData) {
			Capture();
		}
	}
}
