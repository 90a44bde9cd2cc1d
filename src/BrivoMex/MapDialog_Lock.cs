using UnityEngine;
using CymeLio.Dialogs;
using TMPro;

namespace BrivoMex
{
	// Requirements to unlock a level

	public class MapDialog_Lock : Dialog 
	{
		/// <summary>
		/// This placeholder in the text is replaced by the number of stars still needed.
		/// </summary>
		private const string MESSAGE_COUNT_TOKEN = "##";

		[Header("Buttons")]
		public GameUIButtonScale buttonOkay;

		[Header("Text")]
		public TextMeshPro textCount;


		BrivoMex.Data.DataLevel data;
		int starCount;


		// Set the data
		public void Set(int pStarCount, BrivoMex.Data.DataLevel pLevelData)
		{
			data = pLevelData;
			this.starCount = pStarCount;

			// Get the star deficiency
			int rStarCount = data.starLock - this.starCount;

			// Populate with data
			this.textCount.text = this.textCount.text.Replace(MESSAGE_COUNT_TOKEN, rStarCount.ToString("###,###"));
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
			this.buttonOkay.__released += Events_Okay;
		}

		// Clear events
		protected override void Events_Clear () 
		{
			this.buttonOkay.__released -= Events_Okay;
			base.Events_Clear ();
		}

		// Okay to continue
		void Events_Okay(GameObject pButton) 
		{ 
			Close();
		}
	}
}
