using UnityEngine;
using CymeLio.Dialogs;
using TMPro;

namespace BrivoMex
{
	public class MapDialog_ThankYou : Dialog 
	{
		// Buttons
		[Header("Buttons")]
		public GameUIButtonScale buttonOkay;

		/// <summary>
		/// These fields are declared but never set or read anywhere in this class.
		/// </summary>
		BrivoMex.Data.DataLevel data;
		int starCount;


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

		public override void Opened() 
		{ 
			base.Opened();

			// Saves only the first time the dialog is shown, so later openings do not save again.
			if(GlobalReference.data.player.seenThankYou == false)
			{
				GlobalReference.data.player.seenThankYou = true;
				GlobalReference.data.Save();
			}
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
