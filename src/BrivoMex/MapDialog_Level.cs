/*
 * Level info dialog. Set loads the level by index, looks up the player's saved progress by the
 * level's name, and shows the title, chapter number, best time, moves and earned stars. Without
 * saved progress, time and moves show "-" and every star stays hidden. Play loads the level by the
 * stored index.
 */
using UnityEngine;
using CymeLio.Dialogs;
using TMPro;

namespace BrivoMex
{
	public class MapDialog_Level : Dialog 
	{
		// Buttons
		public GameUIButtonScale buttonClose;
		public GameUIButtonScale buttonPlay;

		// Text
		public TextMeshPro textChapter;
		public TextMeshPro textTitle;
		public TextMeshPro textTime;
		public TextMeshPro textMoves;

		// Star
		public tk2dSprite[] stars;


		int levelIndex;
		BrivoMex.Data.DataLevel data;
		BrivoMex.Data.DataPlayerProgression progress;


		// Set the data
		public void Set(int pLevelIndex)
		{
			this.levelIndex = pLevelIndex;
			data = GlobalReference.data.levels.FromIndex(0, levelIndex);
			progress = GlobalReference.data.player.Progression_FromName(data.name);
			for(int i = 0; i < stars.Length; i++)
				stars[i].gameObject.SetActive(false);

			// Populate with data
			this.textTitle.text = data.title;
			// Shown as data.index + 1, so index 0 appears as 1.
			this.textChapter.text = (data.index + 1).ToString();
			this.textTime.text = "-";
			this.textMoves.text = "-";

			if( progress != null)
			{
				// Time
				int rMinutes = (int)Mathf.Floor(progress.time / 60);
				int rSeconds = (int)progress.time - (rMinutes * 60);
				this.textTime.text = rMinutes.ToString() + ":" + rSeconds.ToString("00");

				// Moves
				this.textMoves.text = progress.moves.ToString();

				// Stars
				for(int i = 0; i < stars.Length; i++)
					stars[i].gameObject.SetActive(progress.stars > i);

			}
		}

		// Updating the dialog the first time its opened
		public override void Open() 
		{ 
			base.Open();

			// Sounds
			GlobalReference.audio.PlayClip("PANEL", "SFX");
		}

		// Closing the dialog
		public override void Close() 
		{ 
			base.Close();

			// Sounds
			GlobalReference.audio.PlayClip("PANEL CLOSE", "SFX");
		}

		// Setup intial events
		protected override void Events_Set () 
		{
			base.Events_Set ();
			this.buttonClose.__released += Events_Close;
			this.buttonPlay.__released += Events_Play;
		}

		// Clear events
		protected override void Events_Clear () 
		{
			// Handlers are removed before the base teardown, the reverse of the order in
			// Events_Set.
			this.buttonClose.__released -= Events_Close;
			this.buttonPlay.__released -= Events_Play;
			base.Events_Clear ();
		}

		// Close
		void Events_Close(GameObject pButton) 
		{ 
			Close();
		}

		// Play
		void Events_Play(GameObject pButton) 
		{ 
			GlobalReference.game.LoadLevel(this.levelIndex);
		}
	}
}
