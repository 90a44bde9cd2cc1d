/*
 * Undo record holding whether a Jelly_Bianca is sticking.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class HistoryItem_JellyBianca : HistoryItem {

		public bool sticking;

		public HistoryItem_JellyBianca(int pIndex) : base(pIndex) {
		}
	}
}
