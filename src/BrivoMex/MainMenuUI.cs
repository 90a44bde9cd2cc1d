/*
 * Main menu buttons: Play loads the map scene through the global game, and Settings opens the
 * global settings dialog; both play a click first.
 */
using UnityEngine;
using CymeLio.Dialogs;

namespace BrivoMex
{
	public class MainMenuUI : MonoBehaviour 
	{
		// Reference
		public GameUIButtonScale buttonPlay;
		public GameUIButtonScale buttonSettings;

		/// <summary>
		/// Registering in Awake means the slot is filled before any Start in the loaded scene runs.
		/// </summary>
		void Awake()
		{
			MainMenuGlobal.ui = this;
		}

		void Start()
		{
			Events_Set();
		}

		void OnDestroy()
		{
			Events_Clear();
		}

		// Set events
		void Events_Set()
		{
			this.buttonPlay.__released += Event_Button_Play;
			this.buttonSettings.__released += Event_Button_Setting;
		}

		// Clear events
		void Events_Clear()
		{
			this.buttonPlay.__released -= Event_Button_Play;
			this.buttonSettings.__released -= Event_Button_Setting;
		}

		// Play the game, load the game level
		void Event_Button_Play(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			GlobalReference.game.Load(GlobalReference.SCENE_MAP);
		}

		// Show the settings
		void Event_Button_Setting(GameObject pCaller)
		{
			// Sounds
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			// Open the dialog
			GlobalReference.dialogs.Open(GlobalReference.DIALOGS_SETTINGS);
		}
	}
}
