/*
 * Places a layer at its starting position plus a fraction of a target's x and y, producing
 * parallax. The z value stays as captured in Awake.
 */
using UnityEngine;

namespace BrivoMex
{
	public class MapParalax : MonoBehaviour
	{
		public float speed								= 0.5f;
		public Transform target							= null;
		private Transform _transform					= null;
		private Vector3 _position 						= Vector3.zero;
		private Vector3 _temp							= Vector3.zero;

		//_________________________________

		void Awake()
		{	
			_transform = transform;

			_position = _transform.position;
		}

		void Update()
		{
			_temp = _position;

			// With speed 0.5 and the target at x = 10, the layer sits 5 units right of its start.
			_temp.x = _position.x + (target.position.x * speed);
			_temp.y = _position.y + (target.position.y * speed);

			_transform.position = _temp;
		}
	}
}
