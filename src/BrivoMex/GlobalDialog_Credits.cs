/*
 * Credits panel with a single close button. It plays the panel sounds on open and close. On
 * release it closes through this.manager.Close rather than its own Close method.
 */
using BrivoMex.Data;
using CymeLio;
using CymeLio.Dialogs;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Credits : Dialog
	{
		public GameUIButtonScale buttonClose;

		public GlobalDialog_Credits()
		{
			
		}

		public override void Open()
		{
			base.Open();

			GlobalReference.audio.PlayClip("PANEL", "SFX");
		}

		public override void Close()
		{
			base.Close();

			GlobalReference.audio.PlayClip("PANEL CLOSE", "SFX");
		}


		protected override void Events_Set()
		{
			this.buttonClose.__released += Event_Button_Close;
		}

		protected override void Events_Clear()
		{
			this.buttonClose.__released -= Event_Button_Close;
		}

		private void Event_Button_Close(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			this.manager.Close(this);
		}
	}
}
