/*
 * Undo record of an interactable's position, falling, movable and fallable flags, state, and
 * passenger link with its ferry transform and offset.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class HistoryItem_Interactable : HistoryItem {
		
		public Vector3 position;
		public bool falling;
		public bool movable;
		public bool fallable;
		public Interactable.State state;
		public bool passenger;
		public Transform passengerFerry;
		public Vector3 passengerOffset;
		
		public HistoryItem_Interactable(int pIndex) : base(pIndex) {
		}
	}
}
