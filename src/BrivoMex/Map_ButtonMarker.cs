/*
 * Marker placed in the map hierarchy whose name, position and planet sprite MapUI.Make copies into
 * a real button before destroying it.
 */
using UnityEngine;

namespace BrivoMex
{
	public class Map_ButtonMarker : MonoBehaviour
	{
		public tk2dSprite planet	= null;
	}
}
