/*
 * Undo record of a Jelly_Bubbles' floating flag and float speed.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class HistoryItem_JellyBubbles : HistoryItem {
		
		public bool floating;
		public float floatSpeed;
		
		public HistoryItem_JellyBubbles(int pIndex) : base(pIndex) {
		}
	}
}
