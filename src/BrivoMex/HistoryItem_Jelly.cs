/*
 * Undo record of a jelly's position, rotation, falling, home and dead flags, and its passenger
 * ferry and offset.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class HistoryItem_Jelly : HistoryItem {
		
		public Vector3 position;
		public Quaternion rotation;
		public bool falling;
		public bool home;
		public bool dead;
		public bool passenger;
		public Transform passengerFerry;
		public Vector3 passengerOffset;

		public HistoryItem_Jelly(int pIndex) : base(pIndex) {
		}
	}
}
