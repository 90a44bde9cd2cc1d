using UnityEngine;
using UnityEngine.Events;
using System;

namespace BrivoMex
{
	/// <summary>
	/// One leg of a route: the marker to reach, the pause, the speed and the easing used for the
	/// travel.
	/// </summary>
	[System.Serializable]
	public class MarkerMove {

		public float interval;
		
		public float speed;
		
		public Marker marker;
		
		public TweenHelper.EaseType easeType;

		/// <summary>
		///   Time needed to travel from a position to the marker at the set speed.
		/// </summary>
		public float TimeFromSpeed(Vector3 pFrom, float pAddDistance = 0) {
			// Divides by speed, so a zero speed yields infinity or NaN. Example: 6 units away plus
			// 2 extra at speed 4 gives 2 seconds.
			return (Vector3.Distance(pFrom, marker._transform.position) + pAddDistance) / speed;
		}
	}
}
