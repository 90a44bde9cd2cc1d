/*
 * Yes/no dialog. Set fills the title and message and stores the two actions. The button that is
 * released attaches its action to __closed and closes the dialog, so the action runs when the
 * close completes rather than during the click. Open and Close play the panel sounds, and the
 * button handlers are attached in Events_Set and removed in Events_Clear.
 */
using BrivoMex;
using CymeLio.Dialogs;
using System;
using TMPro;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Confirm : Dialog
	{
		public InputColliderTouchButton buttonYes;
		public InputColliderTouchButton buttonNo;

		public TextMeshPro textTitle;
		public TextMeshPro textMessage;

		private Action __yes;
		private Action __no;

		public GlobalDialog_Confirm()
		{

		}

		public void Set(string pTitle, string pMessage, Action pYes, Action pNo)
		{
			this.textTitle.text = pTitle;
			this.textMessage.text = pMessage;

			this.__yes = pYes;
			this.__no = pNo;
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

			this.buttonYes.__released += Event_Button_Yes;
			this.buttonNo.__released += Event_Button_No;
		}

		protected override void Events_Clear()
		{
			base.Events_Clear();

			this.buttonYes.__released -= Event_Button_Yes;
			this.buttonNo.__released -= Event_Button_No;
		}

		private void Event_Button_No(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			// A null pNo adds nothing to __closed, so No simply closes the dialog.
			this.__closed += this.__no;
			this.Close();
		}

		private void Event_Button_Yes(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			this.__closed += this.__yes;
			this.Close();
		}
	}
}
