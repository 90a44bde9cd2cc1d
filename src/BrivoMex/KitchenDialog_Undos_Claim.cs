using UnityEngine;
using TMPro;
using CymeLio.Dialogs;

namespace BrivoMex
{
	/// <summary>
	/// Popup that shows the number of undos gained; it is closed by a tap.
	/// </summary>
	public class KitchenDialog_Undos_Claim : Dialog 
	{
		public TextMeshPro textCount;
		public ParticleSystem particlesBurst;
		public InputColliderTouchButton buttonHit;

		public void Set(int pUndos)
		{
			// Shows the count as "+2 TIME COOKIES!" for 2 undos.
			this.textCount.text = "+" + pUndos.ToString() + " TIME COOKIES!";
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

		// Particles
		internal void ParticlesBurst()
		{
			this.particlesBurst.Play();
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
