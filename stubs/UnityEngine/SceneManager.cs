// Stand-in for UnityEngine.SceneManagement and AsyncOperation: scenes are setups the host registered, built at the end of a frame.
namespace UnityEngine
{
	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	internal class AsyncLoad : AsyncOperation
	{
		public string sceneName;
		public LoadSceneMode mode;
		public int framesLeft;
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueLoad(sceneName, mode, 1); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.QueueLoad(sceneName, mode, 3); }
	}
}
