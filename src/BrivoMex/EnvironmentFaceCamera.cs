/*
 * Gives the FaceCamera base the play camera's transform, assigned in Start.
 */
using UnityEngine;

namespace BrivoMex
{
	public class EnvironmentFaceCamera : FaceCamera {

		public EnvironmentFaceCamera() {
		}

		private void Start() {
			transformCamera = PlayGlobal.camera.transform;
		}
	}
}
