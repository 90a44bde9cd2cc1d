/*
 * Undo record of a trigger's active and occupied flags, its occupier and its affector.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class HistoryItem_Trigger : HistoryItem {

		public bool active;
		public bool occupied;
		public GridObject occupier;
		public TriggerAffector affector;
		
		public HistoryItem_Trigger(int pIndex) : base(pIndex){
		}
	}
}
