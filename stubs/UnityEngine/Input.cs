// Stand-in for UnityEngine.Input: the touches and keys the host injected for this frame (touches also drive the mouse, as on a device).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// This stub defines only some of Unity's key codes, and those it defines keep Unity's numeric
	/// values.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		internal static Touch[] pendingTouches;
		internal static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> pendingUp = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static Touch[] _touches = new Touch[0];

		public static int touchCount { get { return _touches.Length; } }
		public static Touch GetTouch(int index) { return _touches[index]; }
		public static Vector3 mousePosition { get; private set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key) || down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		internal static void BeginFrame()
		{
			_touches = pendingTouches ?? new Touch[0];
			pendingTouches = null;
			if (_touches.Length > 0)
			{
				mousePosition = _touches[0].position;
				if (_touches[0].phase == TouchPhase.Began) pendingDown.Add(KeyCode.Mouse0);
				if (_touches[0].phase == TouchPhase.Ended || _touches[0].phase == TouchPhase.Canceled) pendingUp.Add(KeyCode.Mouse0);
			}
			down.Clear(); up.Clear();
			foreach (KeyCode _k in pendingDown) { down.Add(_k); held.Add(_k); }
			foreach (KeyCode _k in pendingUp) { up.Add(_k); held.Remove(_k); }
			pendingDown.Clear(); pendingUp.Clear();
		}

		internal static void Reset()
		{
			pendingTouches = null; _touches = new Touch[0];
			pendingDown.Clear(); pendingUp.Clear(); held.Clear(); down.Clear(); up.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
