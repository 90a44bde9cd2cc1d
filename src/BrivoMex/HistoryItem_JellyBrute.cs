/*
 * Undo record holding the special flag of a Jelly_Brute.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class HistoryItem_JellyBrute : HistoryItem {

		public bool special;
		
		public HistoryItem_JellyBrute(int pIndex) : base(pIndex) {
		}
	}
}
