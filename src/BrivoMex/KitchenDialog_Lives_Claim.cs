using UnityEngine;
using TMPro;
using CymeLio.Dialogs;

namespace BrivoMex
{
	/// <summary>
	/// Popup that shows the number of lives gained; a tap anywhere on the hit button closes it.
	/// </summary>
	public class KitchenDialog_Lives_Claim : Dialog 
	{
		public TextMeshPro textCount;
		public InputColliderTouchButton buttonHit;

		public void Set(int pLives)
		{
			// Shows the count as "+3" for 3 lives.
			this.textCount.text = "+" + pLives.ToString();
		}


		// Updating the dialog the first time its opened
		public override void Opened() 
		{ 
			base.Opened();

			// Happy cash register
			GlobalReference.audio.PlayClip("GET 1", "SFX");

			// Set events
			this.buttonHit.__released += Event_Button_Hit;
		}

		// Updating the dialog the first time its opened
		public override void Open() 
		{ 
			base.Open();

			// Sounds
			GlobalReference.audio.PlayClip("GET 0", "SFX");
		}

		// Clear events
		protected override void Events_Clear()
		{
			// Removes the tap handler that was added in Opened.
			base.Events_Clear();

			this.buttonHit.__released -= Event_Button_Hit;
		}

		// Button released event
		void Event_Button_Hit(GameObject pParams)
		{
			// Sounds
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			Close();
		}
	}
}
