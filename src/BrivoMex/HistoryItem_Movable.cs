/*
 * Undo record of a movable block's position, state, timers, marker index, and the current move's
 * endpoints, ease and wait time.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class HistoryItem_Movable : HistoryItem {
		public Vector3 position;
		public BlockMovable.State state;
		public float time;
		public int markerIndex;
		public float moveTime;
		public Vector3 moveFrom;
		public Vector3 moveTo;
		public TweenHelper.EaseType moveEaseType;
		public float waitTime;

		public HistoryItem_Movable(int pIndex) : base(pIndex) {
		}
	}
}
