// Stand-in for UnityEngine.Camera: projections between world and screen (perspective or orthographic); draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public Color backgroundColor;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

		/// <summary>
		/// Read-only and taken from the whole Screen here; in Unity aspect can be set, and
		/// pixelWidth and pixelHeight follow the camera's viewport rect.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> _list = new List<Camera>();
				foreach (Object _c in Engine.LiveObjects(typeof(Camera))) if (((Camera)_c).enabled) _list.Add((Camera)_c);
				return _list.ToArray();
			}
		}
		public static Camera main
		{
			get
			{
				foreach (Camera _c in allCameras) if (_c.CompareTag("MainCamera")) return _c;
				return null;
			}
		}
		/// <summary>Outside rendering Unity reports the last camera drawn: here the main camera, else the front (deepest) one.</summary>
		public static Camera current
		{
			get
			{
				Camera _best = main;
				if (_best != null) return _best;
				foreach (Camera _c in allCameras) if (_best == null || _c.depth > _best.depth) _best = _c;
				return _best;
			}
		}

		// half extents of the view at distance z along the camera's forward
		Vector2 Half(float z)
		{
			float _h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(_h * aspect, _h);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 _v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 _half = Half(_v.z);
			if (_half.y == 0f) return new Vector3(0f, 0f, _v.z);
			return new Vector3((_v.x / _half.x * 0.5f + 0.5f) * pixelWidth, (_v.y / _half.y * 0.5f + 0.5f) * pixelHeight, _v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 _half = Half(position.z);
			Vector3 _v = new Vector3((position.x / pixelWidth - 0.5f) * 2f * _half.x, (position.y / pixelHeight - 0.5f) * 2f * _half.y, position.z);
			return transform.position + transform.rotation * _v;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 _origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 _direction = orthographic ? transform.forward : (_origin - transform.position);
			return new Ray(_origin, _direction);
		}
	}
}
