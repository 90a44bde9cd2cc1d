/*
 * Game-wide audio manager built on AudioManager. Awake publishes it as GlobalReference.audio,
 * looks up the MUSIC and SFX channels and binds a music player. Start applies the saved player
 * volumes and fades the music in, so player data must be loaded by then. GlobalDialog_Settings
 * raises the global VOLUME FX and VOLUME MUSIC events, and this class listens for them and sets
 * the channel volumes.
 */
using CymeLio;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalAudio : AudioManager
	{
		public const string CHANNEL_SFX = "SFX";
		public const string CHANNEL_MUSIC = "MUSIC";

		public const string CLIP_CLICK = "CLICK";
		public const string CLIP_PANEL = "PANEL";
		public const string CLIP_PANEL_CLOSE = "PANEL CLOSE";
		public const string CLIP_LEVEL = "LEVEL";

		private AudioPlayer musicPlayer;
		private AudioPlayerClip musicPlayerClip;

		[HideInInspector]
		public AudioChannel channelMusic;

		[HideInInspector]
		public AudioChannel channelSFX;

		protected override void Awake ()
		{
			base.Awake();

			GlobalReference.audio = this;

			this.channelMusic = this.GetChannel(CHANNEL_MUSIC);
			this.channelSFX = this.GetChannel(CHANNEL_SFX);

			this.musicPlayer = this.channelMusic.Bind(this.gameObject);
			// The music clip is looked up under the same name as the music channel.
			this.musicPlayerClip = this.GetClip(CHANNEL_MUSIC);
		}

		protected override void Start()
		{
			base.Start();

			this.channelMusic.volume = GlobalReference.data.player.volumeMusic;
			this.channelSFX.volume = GlobalReference.data.player.volumeFX;

			// The opening fade takes 8 seconds instead of the default 2.
			this.Music_FadeIn(8);
		}

		/// <summary>
		/// Starts a new play of the music clip when no player exists or it has stopped. It then
		/// fades from 0 to a volume picked at random from the clip's volume range. The fade range
		/// starts at 0 even when music is already playing.
		/// </summary>
		public void Music_FadeIn(float pTime = 2)
		{
			if (this.musicPlayer == null || (this.musicPlayer != null && !this.musicPlayer.playing))
			{
				this.musicPlayer = this.PlayClip(this.musicPlayerClip, this.channelMusic);
			}


			this.musicPlayer.Fade(pTime, new Range(0, this.musicPlayerClip.volume.Random()), null);
		}
		
		/// <summary>
		/// Fades from the current volume to 0 over 2 seconds, stops the player, then runs
		/// pCallback. With no music playing, the callback runs at once. A null callback is allowed
		/// on both paths.
		/// </summary>
		public void Music_FadeOut(System.Action pCallback)
		{
			if (this.musicPlayer != null && this.musicPlayer.playing)
			{
				this.musicPlayer.Fade(2, new Range(this.musicPlayer.volume, 0), delegate(AudioPlayer a) {
					this.musicPlayer.Stop();

					if (pCallback != null)
						pCallback();
				});
			}
			else
			{
				if (pCallback != null)
					pCallback();
			}
		}
		
		protected override void Events_Set()
		{
			base.Events_Set();

			// Both events are registered with Global scope before the listeners are added.
			EventObject e = EventManager.RegisterEvent("VOLUME FX");
			EventObject e2 = EventManager.RegisterEvent("VOLUME MUSIC");

			e.scope = EventManager.EventScope.Global;
			e2.scope = EventManager.EventScope.Global;

			EventManager.AddListener("VOLUME FX", Event_Volume_FX);
			EventManager.AddListener("VOLUME MUSIC", Event_Volume_Music);
		}
		
		protected override void Events_Clear()
		{
			base.Events_Clear();

			EventManager.RemoveListener("VOLUME FX", Event_Volume_FX);
			EventManager.RemoveListener("VOLUME MUSIC", Event_Volume_Music);
		}

		private void Event_Volume_FX(object oData)
		{
			// oData must be a boxed float, as GlobalDialog_Settings sends; any other type throws
			// InvalidCastException on this unboxing cast.
			float value = (float)oData;

			this.channelSFX.volume = value;
		}

		private void Event_Volume_Music(object oData)
		{
			float value = (float)oData;

			this.channelMusic.volume = value;
		}
	}
}
