/*
 * Inspector settings read by the movable block: its marker path, whether it kills on contact,
 * passenger focus, and the start, loop and automatic flags.
 */
using UnityEngine;

namespace BrivoMex
{
	public class BlockMovable_Data : MonoBehaviour {
		public MarkerMove[]		markers;

		public bool				hazard;
		public bool				focusToPassenger;

		public bool				playOnAwake = true;

		public bool				loop = true;
		public bool				automatic = true;
	}
}
