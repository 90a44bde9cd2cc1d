/*
 * Settings panel. On open it shows the build number, captures the full sizes of the two volume
 * bars and sets the sliders from the saved volumes. Dragging a slider scales its bar, writes the
 * ratio into the player data and raises VOLUME MUSIC or VOLUME FX, which GlobalAudio applies to
 * its channels. The close button saves. Other buttons open credits, confirm a full reset, reset
 * tutorials after closing, or open a support mail.
 */
using BrivoMex;
using CymeLio;
using CymeLio.Dialogs;
using TMPro;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Settings : Dialog
	{
		public TextMeshPro version;

		public GameUIButtonScale buttonClose;
		public GameUIButtonScale buttonCredits;
		public GameUIButtonScale buttonReset;
		public GameUIButtonScale buttonResetTutorials;
		public GameUIButtonScale buttonSupport;

		public InputColliderTouchSlider sliderMusic;
		public InputColliderTouchSlider sliderFX;

		public tk2dSlicedSprite sliderMusicBar;
		public tk2dSlicedSprite sliderFXBar;

		/// <summary>
		/// Origin holds the bar size captured on open; Length is the working copy whose x is
		/// rewritten on every drag.
		/// </summary>
		private Vector2 sliderMusicBarOrigin;
		private Vector2 sliderFXBarOrigin;
		private Vector2 sliderMusicBarLength;
		private Vector2 sliderFXBarLength;

		public GlobalDialog_Settings()
		{

		}

		public override void Open()
		{
			base.Open();

			GlobalReference.audio.PlayClip("PANEL", "SFX");
			
			this.version.text = Global.instance.settings.Variables_Get("BUILD NUMBER");

			// Both fields start from the bar's current dimensions. The volume setters change only
			// x, so y keeps the captured height.
			this.sliderMusicBarLength = this.sliderMusicBarOrigin = this.sliderMusicBar.dimensions;
			this.sliderFXBarLength = this.sliderFXBarOrigin = this.sliderFXBar.dimensions;

			this.sliderMusic.Set(GlobalReference.data.player.volumeMusic, false);
			this.sliderFX.Set(GlobalReference.data.player.volumeFX, false);
		}

		public override void Close()
		{
			base.Close();

			GlobalReference.audio.PlayClip("PANEL CLOSE", "SFX");
		}

		private void Volume_Music_Set(float pRatio)
		{
			// Example: an origin width of 300 with ratio 0.4 gives a width of 120. The volume
			// becomes 0.4 and is sent as a float, which GlobalAudio unboxes.
			this.sliderMusicBarLength.x = this.sliderMusicBarOrigin.x * pRatio;

			this.sliderMusicBar.dimensions = this.sliderMusicBarLength;

			// This changes the in-memory player data only; Event_Button_Close is what saves it
			// here.
			GlobalReference.data.player.volumeMusic = pRatio;

			EventManager.Call("VOLUME MUSIC", pRatio);
		}

		private void Volume_FX_Set(float pRatio)
		{
			this.sliderFXBarLength.x = this.sliderFXBarOrigin.x * pRatio;

			this.sliderFXBar.dimensions = this.sliderFXBarLength;

			GlobalReference.data.player.volumeFX = pRatio;

			EventManager.Call("VOLUME FX", pRatio);
		}

		protected override void Events_Set()
		{
			base.Events_Set();

			this.buttonClose.__released += Event_Button_Close;
			this.buttonCredits.__released += Event_Button_Credits;
			this.buttonReset.__released += Event_Button_Reset;
			this.buttonResetTutorials.__released += Event_Button_ResetTutorials;
			this.buttonSupport.__released += Event_Button_Support;
			this.sliderMusic.__dragging += Event_Slider_Music_Dragging;
			this.sliderFX.__dragging += Event_Slider_FX_Dragging;
			this.sliderMusic.__pressed += Event_Slider_Music_Pressed;
			this.sliderFX.__pressed += Event_Slider_Music_Pressed;
		}

		protected override void Events_Clear()
		{
			base.Events_Clear();

			this.buttonClose.__released -= Event_Button_Close;
			this.buttonCredits.__released -= Event_Button_Credits;
			this.buttonReset.__released -= Event_Button_Reset;
			this.buttonResetTutorials.__released -= Event_Button_ResetTutorials;
			this.buttonSupport.__released -= Event_Button_Support;
			this.sliderMusic.__dragging -= Event_Slider_Music_Dragging;
			this.sliderFX.__dragging -= Event_Slider_FX_Dragging;
			this.sliderMusic.__pressed -= Event_Slider_Music_Pressed;
			this.sliderFX.__pressed -= Event_Slider_Music_Pressed;
		}

		private void Event_Button_Close(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			// Saves so the slider changes made in this dialog are kept.
			GlobalReference.data.Save();

			this.Close();
		}

		private void Event_Button_Credits(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			
			GlobalReference.dialogs.Open("CREDITS");
		}

		private void Event_Button_Reset(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");

			// The full reset runs only on Yes. The confirm's action attaches a handler to this
			// dialog's __closed and closes it, so DataPlayer.Reset, which saves and loads Splash,
			// runs after the settings panel has closed. No passes null, so nothing happens and the
			// settings panel stays open.
			GlobalDialog_Confirm vDialog = GlobalReference.dialogs.Open("CONFIRM") as GlobalDialog_Confirm;
			vDialog.Set("Are you Sure?", "This will delete all of your progress thus far. Are you sure you want continue?", delegate() {
				// Closed
				this.__closed += delegate() {
					GlobalReference.data.player.Reset();
				};
				this.Close();
			}, null);
		}

		private void Event_Button_ResetTutorials(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			// The tutorial reset is deferred to this dialog's __closed, so the Splash reload
			// starts after the panel closes. There is no confirmation step for this reset.
			this.__closed += delegate() {
				GlobalReference.data.player.ResetTutorials();
			};
			this.Close();
		}

		private void Event_Button_Support(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			
			// Opens the default mail client with a prefilled subject.
			Application.OpenURL("mailto:support@gamestudio.example?subject=HELP!");
		}

		private void Event_Slider_Music_Dragging(float pValue)
		{
			// pValue is the slider's ratio, passed straight through to the setter.
			this.Volume_Music_Set(pValue);
		}

		private void Event_Slider_FX_Dragging(float pValue)
		{
			this.Volume_FX_Set(pValue);
		}

		private void Event_Slider_Music_Pressed(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
		}

		private void Event_Slider_FX_Pressed(GameObject pCaller)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
		}
	}
}
