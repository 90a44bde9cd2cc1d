/*
 * Undo record holding whether a trigger button was on.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class HistoryItem_Button : HistoryItem {

		public bool on;

		public HistoryItem_Button(int pIndex) : base(pIndex) {
		}
	}
}
