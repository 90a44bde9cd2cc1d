/*
 * Prompt asking the player to enable notifications. The first time it finishes opening, it sets
 * seenNotifications and saves; later opens skip the save. The notify button calls
 * GlobalReference.notifications.Register, and the close button just closes.
 */
using BrivoMex;
using CymeLio;
using CymeLio.Dialogs;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Notifications : Dialog
	{
		public InputColliderTouchButton buttonClose;
		public InputColliderTouchButton buttonNotify;

		public GlobalDialog_Notifications()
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

		public override void Opened()
		{
			base.Opened();

			if (!GlobalReference.data.player.seenNotifications)
			{
				GlobalReference.data.player.seenNotifications = true;
				GlobalReference.data.Save();
			}
		}
		
		
		protected override void Events_Set()
		{
			base.Events_Set();

			this.buttonClose.__released += Event_Button_Close;
			this.buttonNotify.__released += Event_Button_Notify;
		}

		protected override void Events_Clear()
		{
			base.Events_Clear();

			this.buttonClose.__released -= Event_Button_Close;
			this.buttonNotify.__released -= Event_Button_Notify;
		}

		private void Event_Button_Close(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			this.Close();
		}

		private void Event_Button_Notify(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			// The dialog closes only on a successful registration; on failure it stays open, so
			// the player can try again or close it.
			GlobalReference.notifications.Register(delegate(bool pSuccess){
				if (pSuccess)
				{
					this.Close();
				}
			});
		}
	}
}
