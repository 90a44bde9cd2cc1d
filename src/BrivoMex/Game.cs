using UnityEngine;
using UnityEngine.SceneManagement;

// Alien Kitchen Namespaces
using BrivoMex.Data;

namespace BrivoMex
{
	// Main Game Method
	// This script is present and remains in memory from the start of song to the game's close. There is only only one instance of this script
	// and it is where we can setup all _Core functions and classes
	public class Game : MonoBehaviour
	{
		public const string EVENT_LOAD_START = "GAME LOAD START";
		private EventObject eventLoadStart;

		/// <summary>
		/// GlobalReference must be initialised here before other scripts read it. The object
		/// survives scene loads, so this runs once.
		/// </summary>
		private void Awake()
		{
			// This object will remain in memory and when a new scene is loaded
			DontDestroyOnLoad(this);

			GlobalReference.Init(this);

			this.eventLoadStart = EventManager.RegisterEvent(EVENT_LOAD_START);
			this.eventLoadStart.scope = EventManager.EventScope.Global;
		}

		private void OnDestroy()
		{
			EventManager.Remove(EVENT_LOAD_START);
		}
		
		/// <summary>
		/// The loading dialog receives the scene before analytics and listeners are told. The
		/// dialog itself performs the actual scene load after it opens.
		/// </summary>
		public void Load(string pScene)
		{
			GlobalDialog_Loading vDialog = GlobalReference.dialogs.Open("LOADING") as GlobalDialog_Loading;
			vDialog.Set(pScene);

			GlobalReference.analytics.LogScene(pScene);

			this.eventLoadStart.Call(pScene);
		}
		
		/// <summary>
		/// The result of FromIndex is used unchecked, so pLevelIndex must resolve to a level.
		/// </summary>
		public void LoadLevel(int pLevelIndex)
		{
			GlobalReference.audio.PlayClip("LEVEL", "SFX");
			
			DataLevel vLevel = GlobalReference.data.levels.FromIndex(0, pLevelIndex);
			this.Load(vLevel.scene);
		}
	}
}
