/*
 * Base undo record; targetIndex names the registered target that restores it.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public abstract class HistoryItem {

		public int targetIndex;
		
		public HistoryItem(int pTargetIndex) {
			targetIndex = pTargetIndex;
		}
	}
}
