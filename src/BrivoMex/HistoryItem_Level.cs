/*
 * Undo record holding an Orientation built from the level's matrix.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class HistoryItem_Level : HistoryItem {
		
		public Orientation orientation;

		public HistoryItem_Level(int pIndex) : base(pIndex) {
		}
	}
}
