using UnityEngine;
using UnityEngine.SceneManagement;

namespace CymeLio.Scenes
{
	/// <summary>
	/// Root of a scene. It loads its part scenes one after another, raising EVENT_LOADING each frame
	/// with the weighted progress (boxed float 0..1), then EVENT_LOADED a frame after the last part
	/// is in (so the parts' Start has run), then Load_Complete. A scene without parts raises both
	/// too. It is Global.scene while it lives, and its end is the scene change for Global.
	/// </summary>
	public class Scene : MonoBehaviour
	{
		public const string EVENT_LOADING = "Scene_Loading";
		public const string EVENT_LOADED = "Scene_Loaded";

		public ScenePartReference[] parts;

		private EventObject eventLoading;
		private EventObject eventLoaded;

		private bool loading;
		private int partIndex;
		private AsyncOperation partLoad;
		private float weightLoaded;
		private float weightTotal;

		public virtual void Awake ()
		{
			Global.scene = this;

			eventLoading = EventManager.RegisterEvent(EVENT_LOADING);
			eventLoaded = EventManager.RegisterEvent(EVENT_LOADED);

			weightTotal = 0f;
			for (int _i=0; _i<parts.Length; _i++)
			{
				weightTotal += parts[_i].weight;
			}

			weightLoaded = 0f;
			partIndex = -1;
			partLoad = null;
			loading = true;
		}

		private void Update ()
		{
			if (loading) Parts_Update();
		}

		public virtual void OnDestroy ()
		{
			if (Global.scene == this) Global.scene = null;

			Global.OnSceneChange();
		}

		/// <summary>
		/// Runs once every part is in, right after EVENT_LOADED.
		/// </summary>
		protected virtual void Load_Complete ()
		{
			loading = false;
		}

		/// <summary>
		/// partIndex walks the parts; one past the last means all are in, two past raises the end.
		/// </summary>
		private void Parts_Update ()
		{
			if (partLoad != null && partLoad.isDone)
			{
				weightLoaded += parts[partIndex].weight;
				partLoad = null;
			}

			if (partLoad == null)
			{
				partIndex++;

				if (partIndex < parts.Length)
				{
					partLoad = SceneManager.LoadSceneAsync(parts[partIndex].sceneName, parts[partIndex].additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
				}
				else if (partIndex > parts.Length)
				{
					eventLoaded.Call();
					Load_Complete();
					return;
				}
			}

			eventLoading.Call(Progress());
		}

		/// <summary>
		/// Loaded weight over total weight. Example: weights 0.2, 0.1, 0.7 with the first two in and
		/// the third at 0.5 give 0.65.
		/// </summary>
		private float Progress ()
		{
			if (weightTotal <= 0f) return 1f;

			float _weight = weightLoaded;
			if (partLoad != null) _weight += parts[partIndex].weight * partLoad.progress;

			return _weight / weightTotal;
		}
	}
}
