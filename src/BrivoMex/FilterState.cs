/*
 * Pairs a jelly type with how long Filter stays on it.
 */
using UnityEngine;

namespace BrivoMex
{
	[System.Serializable]
	public class FilterState {
		public float interval;
		public Jelly.Type type;
	}
}
