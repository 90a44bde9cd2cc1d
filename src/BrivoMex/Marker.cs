/*
 * Caches its transform for MarkerMove's distance checks and deactivates its object on Awake.
 */
using UnityEngine;

namespace BrivoMex
{
	public class Marker : MonoBehaviour {
		public string data;
		[HideInInspector] public Transform _transform;
		
		private void Awake() {
			_transform = transform;
			gameObject.SetActive(false);
		}
	}
}
