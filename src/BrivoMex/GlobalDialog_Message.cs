/*
 * Title-and-message dialog. Set fills both texts, and the single close button plays a click and
 * closes the dialog. Panel sounds play on open and close, and the button handler is attached in
 * Events_Set and detached in Events_Clear.
 */
using BrivoMex;
using CymeLio.Dialogs;
using TMPro;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Message : Dialog
	{
		public InputColliderTouchButton buttonClose;

		public TextMeshPro textTitle;
		public TextMeshPro textMessage;

		public GlobalDialog_Message()
		{

		}

		public void Set(string pTitle, string pMessage)
		{
			this.textTitle.text = pTitle;
			this.textMessage.text = pMessage;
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
			base.Events_Set();

			this.buttonClose.__released += Event_Button_Close;
		}

		protected override void Events_Clear()
		{
			base.Events_Clear();

			this.buttonClose.__released -= Event_Button_Close;
		}

		private void Event_Button_Close(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			this.Close();
		}
	}
}
