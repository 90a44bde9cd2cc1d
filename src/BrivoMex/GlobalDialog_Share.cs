/*
 * Share-and-rate panel. Opening it for the first time sets seenRate and saves. The Facebook and
 * Twitter buttons build share URLs from escaped parts and pass them to Application.OpenURL, and
 * the Twitter text comes from the localized SHARE TWITTER string. The rate button opens whichever
 * URL GlobalReference.platforms.ParseProperty picks from marketplaceURLs.
 */
using BrivoMex;
using CymeLio;
using CymeLio.Dialogs;
using CymeLio.Localization;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Share : Dialog
	{
		public InputColliderTouchButton buttonClose;
		public InputColliderTouchButton buttonFacebook;
		public InputColliderTouchButton buttonTwitter;
		public InputColliderTouchButton buttonRate;

		public GlobalDialog_Share()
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

			// The flag is saved only when it changes, so later opens skip the save.
			if (!GlobalReference.data.player.seenRate)
			{
				GlobalReference.data.player.seenRate = true;
				GlobalReference.data.Save();
			}
		}

		protected override void Events_Set()
		{
			base.Events_Set();

			this.buttonClose.__released += Event_Button_Close;
			this.buttonFacebook.__released += Event_Button_Facebook;
			this.buttonTwitter.__released += Event_Button_Twitter;
			this.buttonRate.__released += Event_Button_Rate;
		}

		protected override void Events_Clear()
		{
			base.Events_Clear();

			this.buttonClose.__released -= Event_Button_Close;
			this.buttonFacebook.__released -= Event_Button_Facebook;
			this.buttonTwitter.__released -= Event_Button_Twitter;
			this.buttonRate.__released -= Event_Button_Rate;
		}

		private void Event_Button_Close(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			this.Close();
		}

		private void Event_Button_Facebook(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			// The target address is escaped so that its ':' and '/' characters stay inside the
			// single u parameter value.
			string vURL = "https://www.facebook.com/sharer/sharer.php?u=" + WWW.EscapeURL("http://www.gamestudio.example");
			Application.OpenURL(vURL);
		}

		private void Event_Button_Twitter(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			// The URL and the localized text are escaped separately; the hashtag list is appended
			// as a fixed, unescaped string.
			string vURL = "https://twitter.com/intent/tweet?url=" + WWW.EscapeURL("http://www.gamestudio.example") +
						"&text=" + WWW.EscapeURL(Localizer.instance.Get("SHARE TWITTER")) +
						"&hashtags=GameStudio,IndieDev";
			Application.OpenURL(vURL);
		}

		private void Event_Button_Rate(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			Application.OpenURL(GlobalReference.platforms.ParseProperty(GlobalReference.platforms.marketplaceURLs));
		}
	}
}
