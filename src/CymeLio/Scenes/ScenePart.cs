using UnityEngine;
using UnityEngine.SceneManagement;

namespace CymeLio.Scenes
{
	/// <summary>
	/// Controller of a part scene. A part is normally loaded by its parent Scene. Started on its
	/// own (no Scene up and the loaded scene is not sceneName), it loads its parent scene instead,
	/// which then loads this part again; loadingParentScene tells the subclass to stand aside.
	/// </summary>
	public class ScenePart : MonoBehaviour
	{
		/// <summary>
		/// The parent scene. Empty for a controller that lives in its scene itself.
		/// </summary>
		public string sceneName = string.Empty;

		private bool _loadingParentScene;

		public bool loadingParentScene
		{
			get { return _loadingParentScene; }
		}

		protected virtual void Awake ()
		{
			if (Global.scene == null && sceneName.Length > 0 && Application.loadedLevelName != sceneName)
			{
				_loadingParentScene = true;
				SceneManager.LoadScene(sceneName);
			}
		}
	}
}
