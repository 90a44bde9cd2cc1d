/*
 * Undo record holding the special flag of a Jelly_Brawn.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class HistoryItem_JellyBrawn : HistoryItem {

		public bool special;
		
		public HistoryItem_JellyBrawn(int pIndex) : base(pIndex) {
		}
	}
}
