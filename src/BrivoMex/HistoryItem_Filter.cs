/*
 * Undo record of a Filter's state index, elapsed interval time, and Idle or Waiting state.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class HistoryItem_Filter : HistoryItem {

		public float time;
		public int stateIndex;
		public Filter.State state;
		
		public HistoryItem_Filter(int pIndex) : base(pIndex) {
		}
	}
}
