/*
 * Undo record of the camera's bank and target transform.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class HistoryItem_Camera : HistoryItem {

		public float bank;
		public Transform target;

		public HistoryItem_Camera(int pIndex) : base(pIndex) {
		}
	}
}
