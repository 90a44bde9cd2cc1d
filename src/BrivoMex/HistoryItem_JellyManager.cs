/*
 * Undo record holding the jelly reference the manager had selected.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class HistoryItem_JellyManager : HistoryItem {

		public Jelly jelly;

		public HistoryItem_JellyManager(int pIndex) : base(pIndex) {
		}
	}
}
