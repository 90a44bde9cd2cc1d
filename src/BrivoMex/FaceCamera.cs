using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// Turns the object toward transformCamera after every frame's movement, keeping the camera's
	/// up as its own.
	/// </summary>
	public class FaceCamera : MonoBehaviour
	{
		protected Transform transformCamera;

		private Transform _transform;

		protected virtual void Awake()
		{
			_transform = transform;
		}

		protected virtual void LateUpdate()
		{
			_transform.rotation = Quaternion.LookRotation(transformCamera.position - _transform.position, transformCamera.up);
		}
	}
}
