/*
 * Removes its own GameObject as soon as it wakes.
 */
using UnityEngine;

namespace BrivoMex
{
	public class PlayLights : MonoBehaviour
	{
		public void Awake()
		{
			Object.Destroy(gameObject);
		}
	}
}
