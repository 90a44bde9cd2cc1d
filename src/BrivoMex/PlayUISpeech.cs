using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// A speech bubble made by PlayUI.Speech. It shows its text and stays over its target until
	/// Close; the offset is taken in the play camera's frame, so the bubble keeps above the target
	/// on screen however the level is turned, and faces the camera.
	/// </summary>
	public class PlayUISpeech : MonoBehaviour
	{
		public TMPro.TextMeshPro text;

		private Transform _transform;
		private GameObject target;
		private Vector3 offset;

		public void Set(GameObject pTarget, Vector3 pOffset, string pText)
		{
			_transform = transform;
			target = pTarget;
			offset = pOffset;
			text.text = pText;

			Follow();
		}

		void LateUpdate()
		{
			// A destroyed target leaves the bubble where it was last seen.
			if (target != null)
			{
				Follow();
			}
		}

		public void Close()
		{
			Destroy(gameObject);
		}

		private void Follow()
		{
			Quaternion _rotation = PlayGlobal.camera.transform.rotation;

			_transform.position = target.transform.position + _rotation * offset;
			_transform.rotation = _rotation;
		}
	}
}
