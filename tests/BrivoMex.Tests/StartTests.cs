/*
 * Drives startup and the main menu end to end. Each test calls Program.Start, then sends text
 * commands through Program.Do (tap, wait, swipe, look, quit) and checks the loaded scene, open
 * dialogs, saved player data and audio. Most assertions read the look command's text listing of
 * dialogs and labels. Persistence is checked by calling Engine.Reset and Program.Start again,
 * reading the player back through GlobalReference, and in one test by editing the PlayerPrefs JSON
 * file under dataPath between runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrivoMex.Data;
using BrivoMex.Host;
using CymeLio.Localization;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	/// <summary>The start (issue 5), driven through the host's own Start and Do.</summary>
	public class StartTests : EngineTest
	{
		/// <summary>
		/// Read through GlobalReference on every use, so after a Load or a restart it gives
		/// whatever player the data manager holds at that moment.
		/// </summary>
		static DataPlayer player { get { return GlobalReference.data.player; } }

		/// <summary>
		/// True if any AudioSource in the scene has a clip with this name, whether or not it is
		/// still playing.
		/// </summary>
		static bool Played(string clip)
		{
			return Object.FindObjectsOfType<AudioSource>().Any(_s => _s.clip != null && _s.clip.name == clip);
		}

		[Fact]
		public void StartWakesEveryServiceAndShowsTheMainMenu()
		{
			Program.Start();

			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.True(GlobalReference.game && GlobalReference.dialogs && GlobalReference.quality && GlobalReference.platforms && GlobalReference.analytics && GlobalReference.notifications && Localizer.instance);
			// A fresh start with no prior save counts as the first launch.
			Assert.Equal(1, player.launchCount);
			Assert.True(PlayerPrefs.HasKey(DataManager.PLAYERPREFS_NAME));
			Assert.Equal("2x", tk2dSystem.CurrentPlatform);
			AudioPlayer _music = GameObject.Find("Audio MUSIC").GetComponent<AudioPlayer>();
			// Sampled right after start so the next check can show the music fading in: after 8
			// seconds it must be playing, louder than this, and at least 80% of the default music
			// volume.
			float _early = _music.volume;
			Program.Do("wait 8");
			Assert.True(_music.playing && _early < _music.volume && _music.volume >= 0.8f * DataPlayer.DEFAULT_VOLUME_MUSIC);
			Assert.Contains("buttons: Play, Settings", Program.Do("look"));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void MainMenuOpensSettingsAndLoadsTheMapThroughLoading()
		{
			Program.Start();
			Program.Do("tap Settings");
			Assert.Contains("dialogs: SETTINGS", Program.Do("look"));
			Program.Do("tap Close");

			Program.Do("tap Play");
			Assert.True(Played("CLICK"));
			Assert.Contains("dialogs: LOADING", Program.Do("look"));
			// Two tenths of a second is enough to reach the Map scene, but the loading dialog
			// stays up at 100% until another half second passes.
			Program.Do("wait 0.2");
			Assert.Equal("Map", Application.loadedLevelName);
			Assert.Contains("Percent: LOADING 100%", Program.Do("look"));
			Program.Do("wait 0.5");
			Assert.Contains("dialogs: none", Program.Do("look"));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void SettingsSetsVolumesSavedOnCloseAndOpensCreditsAndSupport()
		{
			Program.Start();
			Program.Do("tap Settings");
			Assert.Contains("Version: " + Scenes.BUILD_NUMBER, Program.Do("look"));
			// The FX bar is 400 units wide at full volume, so its width is 400 times the current
			// FX volume.
			Assert.Equal(400f * DataPlayer.DEFAULT_VOLUME_FX, GameObject.Find("FXBar").GetComponent<tk2dSlicedSprite>().dimensions.x, 3);

			// The test expects a leftward swipe of 100 to leave music at 0.25 and a tap on FX to
			// leave effects at 0.5, read off the audio channels before anything is saved.
			Program.Do("swipe -100 0");
			Program.Do("tap FX");
			Assert.Equal(0.25f, GlobalReference.audio.channelMusic.volume, 3);
			Assert.Equal(0.5f, GlobalReference.audio.channelSFX.volume, 3);

			Program.Do("tap Credits");
			Assert.Contains("dialogs: SETTINGS, CREDITS", Program.Do("look"));
			Program.Do("tap Close");
			// The trailing newline makes SETTINGS the last dialog in the list, so CREDITS must
			// have closed.
			Assert.Contains("dialogs: SETTINGS" + System.Environment.NewLine, Program.Do("look"));
			Assert.Contains("OpenURL: mailto:" + GlobalReference.SETTINGS_SUPPORT_EMAIL, Program.Do("tap Support"));

			Program.Do("tap Close");
			// Reloading from the save after Close shows that closing the settings wrote the
			// volumes.
			GlobalReference.data.Load();
			Assert.Equal(0.25f, player.volumeMusic, 3);
			Assert.Equal(0.5f, player.volumeFX, 3);
		}

		[Fact]
		public void ResetTutorialsAndResetClearTheirRecordsAndTheSave()
		{
			Program.Start();
			// Gives both reset actions a progression record and a tutorial record to clear.
			player.Progression_Set("LEVEL 1", 10f, 3, 1, 4, 0);
			player.Tutorials_Add("LEVEL 1", "ROTATE", new TutorialInput());
			GlobalReference.data.Save();
			Program.Do("tap Settings");
			Program.Do("tap ResetTutorials");
			Program.Do("wait 2");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Empty(player.tutorials);
			// The restart shows the cleared tutorials were saved, while the single progression
			// record survives.
			Engine.Reset();
			Program.Start();
			Assert.Empty(player.tutorials);
			Assert.Single(player.progression);

			Program.Do("tap Settings");
			Program.Do("tap Reset");
			// Declining the confirmation leaves the settings dialog open and progression
			// untouched.
			Program.Do("tap No");
			Assert.Contains("dialogs: SETTINGS" + System.Environment.NewLine, Program.Do("look"));
			Assert.Single(player.progression);
			Program.Do("tap Reset");
			Program.Do("tap Yes");
			Program.Do("wait 2");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Empty(player.progression);
			Engine.Reset();
			Program.Start();
			Assert.Empty(player.progression);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void GlobalDialogsShowMessagesShareAndRegisterForNotifications()
		{
			Program.Start();
			(GlobalReference.dialogs.Open("MESSAGE") as GlobalDialog_Message).Set("HELLO", "A message");
			Program.Do("wait 0.3");
			Assert.Contains("Title: HELLO" + System.Environment.NewLine + "  Message: A message", Program.Do("look"));
			Program.Do("tap Close");

			GlobalReference.dialogs.Open("SHARE");
			Program.Do("wait 0.3");
			// Opening the share dialog sets seenRate and saves it, which this reload confirms.
			GlobalReference.data.Load();
			Assert.True(player.seenRate);
			Assert.Contains("OpenURL: https://www.facebook.com/sharer/sharer.php?u=http%3A%2F%2Fwww.gamestudio.example", Program.Do("tap Facebook"));
			Assert.Contains("&text=I%27m%20rolling", Program.Do("tap Twitter"));
			Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=" + Scenes.BUNDLE_ID, Program.Do("tap Rate"));
			Program.Do("tap Close");

			Program.Do("tap Notifications");
			Program.Do("wait 0.3");
			// Tapping Notify closes every dialog and records seenNotifications.
			Program.Do("tap Notify");
			Assert.Contains("dialogs: none", Program.Do("look"));
			Assert.True(player.seenNotifications);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void SavedDataSurvivesARestartAndAnAlteredSaveStartsFromDefaults()
		{
			Program.Start();
			Program.Do("tap Settings");
			Program.Do("tap FX");
			Program.Do("tap Close");
			Program.Do("quit");

			Engine.Reset();
			Program.Start();
			// The second launch counts 2, and the FX volume chosen before quitting carries over.
			Assert.Equal(2, player.launchCount);
			Assert.Equal(0.5f, player.volumeFX, 3);

			Engine.Reset();
			// Flips the eleventh character of the stored save between A and B, so it differs from
			// what was written in exactly one place; the restart is then expected to ignore it and
			// begin from defaults with a launch count of 1.
			string _file = Path.Combine(dataPath, "PlayerPrefs.json");
			Dictionary<string, object> _prefs = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(_file));
			char[] _save = ((string)_prefs[DataManager.PLAYERPREFS_NAME]).ToCharArray();
			_save[10] = _save[10] == 'A' ? 'B' : 'A';
			_prefs[DataManager.PLAYERPREFS_NAME] = new string(_save);
			File.WriteAllText(_file, JsonConvert.SerializeObject(_prefs));
			Program.Start();
			Assert.Equal(1, player.launchCount);
			Assert.Equal(DataPlayer.DEFAULT_VOLUME_FX, player.volumeFX, 3);
		}
	}
}
