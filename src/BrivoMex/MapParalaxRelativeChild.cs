/*
 * Each frame, moves a child away from its initial local position by its parent's world x-y
 * position scaled by multi, ignoring the parent's z.
 */
using UnityEngine;

namespace BrivoMex
{
	public class MapParalaxRelativeChild : MonoBehaviour
	{
		public float multi	= 1f;
		private Transform _transform				= null;
		private Transform _parent					= null;
		private Vector3 _delta 						= Vector3.zero;
		private Vector3 _position					= Vector3.zero;
		private Vector3 _direction					= Vector3.zero;

		//_________________________________

		void Awake()
		{	
			_transform = transform;
			_parent = transform.parent;
			_delta = _transform.localPosition;
		}

		void Update()
		{
			_direction = _parent.position;
			_direction.z = 0;

			float _distance	= _direction.magnitude;

			_direction.Normalize();

			// Direction times distance rebuilds the parent's x-y position. With multi 0.5 and the
			// parent at (4,2), the child shifts by (2,1); a parent at the origin normalizes to
			// zero and gives no shift.
			_position = _delta + (_direction * _distance * multi);
			
			_transform.localPosition = _position;
		}
	}
}
