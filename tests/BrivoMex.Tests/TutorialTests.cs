/*
 * Checks the in-level tutorials through the same text command host. Play loads a level through the
 * game and skips its intro; tests then read which Tutorial component exists, the four input-allow
 * flags as a short string, and the speech text. Finishing a tutorial writes its uid into the
 * player's record for that level, so playing the level again shows none until the tutorials are
 * reset from settings. A destroyed tutorial is checked with Assert.False, because a destroyed
 * Unity object compares as false.
 */
using System.Linq;
using BrivoMex.Data;
using BrivoMex.Host;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	/// <summary>Tutorials (issue 9) in levels 9 to 11, driven through the host's own Start and Do.</summary>
	public class TutorialTests : EngineTest
	{
		static DataPlayer player { get { return GlobalReference.data.player; } }
		static Jelly jelly { get { return PlayGlobal.level.jellies.jelly; } }

		/// <summary>Into level n as the map loads it, past the intro.</summary>
		static void Play(int n)
		{
			// LoadLevel takes a zero-based index, so level 9 is index 8; the wait gives the level
			// and intro time to appear before Skip.
			GlobalReference.game.LoadLevel(n - 1);
			Program.Do("wait 1.5");
			Program.Do("tap Skip");
		}

		static Tutorial Shown()
		{
			return Object.FindObjectOfType<Tutorial>();
		}

		/// <summary>The input flags: tap, double tap, swipe, rotate ('-' when off).</summary>
		static string Flags()
		{
			PlayGame _g = PlayGlobal.game;
			// For example, only double tap allowed gives "-d--", and everything allowed gives
			// "tdsr".
			return (_g.inputAllowTap ? "t" : "-") + (_g.inputAllowDoubleTap ? "d" : "-") + (_g.inputAllowSwipe ? "s" : "-") + (_g.inputAllowRotate ? "r" : "-");
		}

		static void DoubleTap(string name)
		{
			// Two taps with no wait between them make a double tap.
			Program.Do("tap " + name);
			Program.Do("tap " + name);
		}

		/// <summary>Where a point shows on screen through a camera (x, y only).</summary>
		static Vector2 OnScreen(Camera camera, Vector3 point)
		{
			// The implicit conversion drops z, so positions seen through the play camera and the
			// UI camera compare on screen only.
			return camera.WorldToScreenPoint(point);
		}

		static void Speaks(string line)
		{
			Assert.Equal(line, Object.FindObjectOfType<PlayUISpeech>().text.text);
		}

		[Fact]
		public void LevelStartTutorialSetsInputsThenRestoresRecordsAndChainsTheNextOnce()
		{
			Program.Start();
			Play(9);
			Tutorial _bianca = Shown();
			Assert.Equal("BIANCA", _bianca.source.uid);
			// While the first tutorial is up, only double tap is allowed.
			Assert.Equal("-d--", Flags());
			DoubleTap("Bianca");
			Assert.False(_bianca);
			// Closing it turns on tap and swipe, but rotate stays off until the ROTATE tutorial
			// chained after it is done.
			Assert.Equal("tds-", Flags());
			Assert.Equal("ROTATE", Shown().source.uid);
			Program.Do("wait 0.3");
			Program.Do("rotate 45");
			Assert.Null(Shown());
			Assert.Equal("tdsr", Flags());
			GlobalReference.data.Load();
			Assert.Equal(new[] { "BIANCA", "ROTATE" }, player.Tutorials_Get("LEVEL 9").tutorials);

			Play(9);
			Assert.Null(Shown());
			Assert.Equal("tdsr", Flags());
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void TriggerOpensItsTutorialAtOnceAndButtonAfterItsDelayOnceAndNotAfterTheLevelIsLeft()
		{
			Program.Start();
			Play(11);
			// Before any swipe, the up key leaves down unchanged and opens no tutorial.
			Program.Do("key UpArrow");
			Assert.Equal(Vector3.down, PlayGlobal.level.orientation.down);
			Assert.Null(Shown());
			// The swipe trigger opens STEP at once, with no delay.
			Program.Do("swipe 200 0");
			Assert.Equal("STEP", Shown().source.uid);
			DoubleTap("Bianca");
			DoubleTap("Bianca");
			Program.Do("key UpArrow");
			Program.Do("wait 0.5");
			Program.Do("key LeftArrow");
			// Leaving for the map before the button tutorial's delay has passed must not leave a
			// tutorial behind.
			GlobalReference.game.Load("Map");
			Program.Do("wait 1");
			Assert.Null(Shown());

			// On replay STEP is already recorded and stays hidden, and BUTTON shows only once its
			// half-second delay has run.
			Play(11);
			Program.Do("swipe 200 0");
			Assert.Null(Shown());
			Program.Do("key UpArrow");
			Program.Do("swipe -200 0");
			Program.Do("swipe -200 0");
			Assert.Null(Shown());
			Program.Do("wait 0.5");
			Assert.Equal("BUTTON", Shown().source.uid);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void BiancaTutorialHandFollowsTheJellyAndHerSpecialClosesIt()
		{
			Program.Start();
			Play(9);
			Tutorial_Bianca _tutorial = Object.FindObjectOfType<Tutorial_Bianca>();
			Camera _ui = Object.FindObjectOfType<PlayDialogs>().camera;
			// The hand sits over the jelly: both map to the same screen point through their own
			// cameras.
			Assert.Equal(OnScreen(PlayGlobal.camera.localCamera, jelly.transform.position), OnScreen(_ui, _tutorial.hand.transform.position));
			jelly.transform.position += Vector3.right;
			// One step after moving the jelly is enough for the hand to follow.
			Engine.Step(Program.STEP);
			Assert.Equal(OnScreen(PlayGlobal.camera.localCamera, jelly.transform.position), OnScreen(_ui, _tutorial.hand.transform.position));
			jelly.transform.position -= Vector3.right;
			DoubleTap("Bianca");
			Assert.False(_tutorial);
		}

		[Fact]
		public void ComputersTutorialLooksAtTheComputerAndTheSpecialRunningItClosesIt()
		{
			Program.Start();
			Play(10);
			Tutorial_Computers _tutorial = Object.FindObjectOfType<Tutorial_Computers>();
			Block _computer = PlayGlobal.level.blocks.Find("Computer");
			Assert.Equal(_computer.transform, PlayGlobal.camera.target);
			Speaks("TAP THE COMPUTER TO THINK.");
			Assert.Contains(PlayGlobal.audio.GetComponentsInChildren<AudioSource>(), _s => _s.isPlaying && _s.clip.name.StartsWith("SPEECH"));
			// The hand is compared after a second, once the tutorial has settled on the computer.
			Program.Do("wait 1");
			Camera _ui = Object.FindObjectOfType<PlayDialogs>().camera;
			Assert.Equal(OnScreen(PlayGlobal.camera.localCamera, _computer.transform.position), OnScreen(_ui, _tutorial.hand.transform.position));

			Program.Do("tap Computer");
			Assert.False(_tutorial);
			Assert.Null(Object.FindObjectOfType<PlayUISpeech>());
			Assert.Equal(PlayCamera.Mode.Target, PlayGlobal.camera.mode);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void RotateTutorialStopsTheJellyHidesThePlayViewAndAFlipClosesIt()
		{
			Program.Start();
			Play(9);
			DoubleTap("Bianca");
			Program.Do("wait 0.3");
			Assert.IsType<Tutorial_Rotate>(Shown());
			// The rotate tutorial holds the jelly still at (0, 1, 0).
			Assert.Equal(new Vector3(0f, 1f, 0f), jelly.transform.position);
			Assert.False(PlayGlobal.ui.views[(int)PlayUIView.Type.Play].activeSelf);
			Assert.Equal("---r", Flags());
			Speaks("SWIPE WITH TWO FINGERS TO TURN THE WORLD.");

			Program.Do("rotate 45");
			// A 45-degree rotate turns the world so down becomes left, which closes the tutorial
			// and restores the play view.
			Assert.Equal(Vector3.left, PlayGlobal.level.orientation.down);
			Assert.Null(Shown());
			Assert.True(PlayGlobal.ui.views[(int)PlayUIView.Type.Play].activeSelf);
			Assert.Null(Object.FindObjectOfType<PlayUISpeech>());
		}

		[Fact]
		public void ResetTutorialsInSettingsShowsThemAgain()
		{
			Program.Start();
			Play(10);
			// Tapping the computer completes and records COMPUTERS, so seeing it again after the
			// reset shows the record was cleared.
			Program.Do("tap Computer");
			Program.Do("tap Menu");
			Program.Do("tap Settings");
			Program.Do("tap ResetTutorials");
			Program.Do("wait 2");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Play(10);
			Assert.Equal("COMPUTERS", Shown().source.uid);
		}
	}
}
