// Stand-in for UnityEngine.Time: game time advanced by the host's fixed step.
namespace UnityEngine
{
	public static class Time
	{
		static float _deltaTime;
		internal static bool inFixed;
		internal static float timeSinceLevelLoadStart;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : _deltaTime; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Follows the host's frame steps here, while Unity reports real elapsed time.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - timeSinceLevelLoadStart; } }
		public static int frameCount { get; private set; }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			_deltaTime = dt * timeScale;
			time += _deltaTime;
		}

		internal static void Reset()
		{
			_deltaTime = unscaledDeltaTime = time = unscaledTime = timeSinceLevelLoadStart = 0f;
			frameCount = 0;
			timeScale = 1f;
			inFixed = false;
		}
	}
}
