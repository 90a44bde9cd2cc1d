/*
 * Pause menu for the current level. Open fills in the level number and title and the player's
 * stored best stars, time and moves for that level, then plays a panel sound. The buttons close
 * the menu, load the Map scene, reload the level once the close finishes, or open the settings
 * dialog on top.
 */
using UnityEngine;
using CymeLio.Dialogs;

namespace BrivoMex
{
	public class PlayDialog_Menu : Dialog 
	{
		[Header("Text")]
		public TMPro.TextMeshPro	textLevel;
		public TMPro.TextMeshPro	textLevelTitle;
		public TMPro.TextMeshPro	textTime;
		public TMPro.TextMeshPro	textMoves;			
        
		[Header("Stars")]
		public GameObject[]		stars;			
        
		[Header("Buttons")]
		public GameUIButtonScale	buttonMainMenu;
		public GameUIButtonScale	buttonClose;
		public GameUIButtonScale	buttonReload;
		public GameUIButtonScale	buttonSettings;
		
		//
		// STOCK METHODS
		//
		
		public override void Open ()
		{
			base.Open ();
			
			// The level index is zero-based, so index 0 shows as "1".
			textLevel.text = (GlobalReference.data.levels.level.index + 1).ToString();
			textLevelTitle.text = GlobalReference.data.levels.level.title;
			
			int i;
			
			
			// The current level, in whichever chapter it is.
			BrivoMex.Data.DataLevel dLevel = GlobalReference.data.levels.level;
			// Progression is looked up by level name; null means nothing is recorded yet, which
			// hides every star and shows "???".
			BrivoMex.Data.DataPlayerProgression dProgression = GlobalReference.data.player.Progression_FromName(dLevel.name);
					
			for(i = 0; i < stars.Length; i++){
				// Star i is lit when i is below the stored count; 2 stars out of 3 objects light
				// the first two.
				stars[i].SetActive( (dProgression != null ? i < dProgression.stars : false));
			}
			
			if(dProgression != null){
				// Seconds split into minutes and seconds; 135.7 gives 2 minutes and 135 − 120 = 15
				// seconds, shown as "2:15".
				int minutes = (int)Mathf.Floor(dProgression.time / 60);
				int seconds = (int)dProgression.time - (minutes * 60);
				
				textTime.text = minutes.ToString() + ":" + seconds.ToString("00");
				// The pattern groups thousands and always shows at least one digit, so 0 prints as
				// "0" and 1234 as "1,234" with a comma-separator culture.
				textMoves.text = dProgression.moves.ToString("###,###,###,##0");
			}else{
				textTime.text = "???";
				textMoves.text = "???";
			}
			
			GlobalReference.audio.PlayClip("PANEL", "SFX");
		}
		
		public override void Close ()
		{
			base.Close ();
			
			GlobalReference.audio.PlayClip("PANEL CLOSE", "SFX");
		}
		
		//
		// EVENTS
		//
		
		protected override void Events_Set()
		{
			buttonClose.__released += Event_Button_Close;
			buttonMainMenu.__released += Event_Button_MainMenu;
			buttonReload.__released += Event_Button_Reload;
			buttonSettings.__released += Event_Button_Settings;
		}

		protected override void Events_Clear()
		{
			buttonClose.__released -= Event_Button_Close;
			buttonMainMenu.__released -= Event_Button_MainMenu;
			buttonReload.__released -= Event_Button_Reload;
			buttonSettings.__released -= Event_Button_Settings;
		}

		private void Event_Button_MainMenu(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			
			// Loads the map at once without closing the dialog first.
			GlobalReference.game.Load("Map");
		}

		private void Event_Button_NextLevel(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			
			// The next level runs from the closed callback, so it happens only after the close
			// completes.
			__closed += () => {
				PlayGlobal.level.Next();
			};
			
			manager.Close(this);
		}
		
		private void Event_Button_Close(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			
			manager.Close(this);
		}
		
		private void Event_Button_Reload(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			// Reloading is deferred to the closed callback so the dialog finishes closing before
			// the level resets.
			__closed += () => {
				PlayGlobal.level.Reload();
			};
			
			manager.Close(this);
		}

		private void Event_Button_Settings(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			
			// Settings opens through the global dialog manager while this menu stays open.
			GlobalReference.dialogs.Open("SETTINGS");
		}
	}
}
