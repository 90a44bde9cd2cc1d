/*
 * Undo record holding whether a Jelly_Bloat is bloated.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class HistoryItem_JellyBloat : HistoryItem {
		
		public bool bloated;
		
		public HistoryItem_JellyBloat(int pIndex) : base(pIndex) {
		}
	}
}
