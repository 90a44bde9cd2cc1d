/*
 * Checks the host's platform services by reading console output. Printed captures it by swapping
 * Console.Out for a StringWriter and restores the old writer in a finally block, even if the
 * action throws. Count counts the output lines that contain a fragment. The tests cover
 * achievements for foods, leaderboards and sign-in, platform link selection, analytics lines, push
 * notification registration and the badge, screen-based quality, and language choice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrivoMex.Data;
using BrivoMex.Host;
using BrivoMex.Platforms;
using CymeLio.Localization;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using Food = BrivoMex.Data.DataFood.Type;

namespace BrivoMex.Tests
{
	/// <summary>Platform services, analytics, push notifications, quality and language (issue 11), from the host's Global.</summary>
	public class ServicesTests : EngineTest
	{
		static DataPlayer player { get { return GlobalReference.data.player; } }
		static PlatformServices platforms { get { return GlobalReference.platforms; } }

		/// <summary>What the action logged.</summary>
		static string Printed(Action action)
		{
			TextWriter _console = Console.Out;
			StringWriter _printed = new StringWriter();
			Console.SetOut(_printed);
			try { action(); }
			finally { Console.SetOut(_console); }
			return _printed.ToString();
		}

		static int Count(string text, string line)
		{
			return text.Split('\n').Count(_l => _l.Contains(line));
		}

		[Fact]
		public void PlatformServicesSignInReportEveryFoodOnceAndPostScores()
		{
			Social.Reset();
			Assert.Contains("GAME SERVICES: Authenticated, checking achievements", Printed(Program.Start));
			// Every food of a level, handed over as PlayLevel.Passed does, twice.
			List<Food> _foods = Enumerable.Range(0, 20).Select(_i => (Food)_i).ToList();
			string _printed = Printed(() => { player.Food_Set(_foods); player.Food_Set(_foods); });
			// Setting the same foods twice logs exactly 20 successes, so each achievement is
			// reported only once.
			Assert.Equal(20, Count(_printed, "Achievement Logged Callback. Success = True"));
			IAchievement[] _achievements = null;
			Social.LoadAchievements(_a => _achievements = _a);
			Assert.Equal(20, _achievements.Count(_a => _a.completed));

			// A new save on a device whose account already has them: loaded at start, not sent again.
			Engine.Reset();
			Assert.Contains("Got 20 achievements", Printed(Program.Start));
			Assert.Equal(0, Count(Printed(() => player.Food_Set(_foods)), "Achievement Logged"));

			Social.Reset();
			platforms.Leaderboards_Set(PlatformServices.LEADERBOARD_MAIN, 1200);
			platforms.Leaderboards_Set(PlatformServices.LEADERBOARD_MAIN, 1500);
			// After two posts, the leaderboard shows 1500.
			Assert.Contains("Social: leaderboards [GOOGLE_LEADERBOARD_ID_PROGRESSION: 1500]", Printed(platforms.Leaderboards_Show));
			Social.Reset();
			// After a Social reset, showing the leaderboards signs the user in and lists no
			// entries.
			_printed = Printed(platforms.Leaderboards_Show);
			Assert.Contains("Social: local user signed in", _printed);
			Assert.DoesNotContain("Social: leaderboards", _printed);

			List<PlatformProperty> _urls = new List<PlatformProperty> { new PlatformProperty(Platform.AppleAppStore, "apple"), new PlatformProperty(Platform.GooglePlay, "google") };
			// ParseProperty picks the Google Play entry and returns null when there is none.
			Assert.Equal("google", platforms.ParseProperty(_urls));
			Assert.Null(platforms.ParseProperty(_urls.GetRange(0, 1)));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void AnalyticsNamesThePlayerAndLogsScenesAndPassedLevels()
		{
			string _start = Printed(Program.Start);
			// Every analytics line ends with " user " and the player's uid.
			string _user = " user " + player.uid;
			Assert.False(string.IsNullOrEmpty(player.uid));
			Assert.Contains("Analytics: user " + player.uid, _start);
			Assert.Contains("Analytics: SCENE {SCENE=Map}" + _user, Program.Do("tap Play"));

			// What PlayLevel.Passed logs for the fourth level of chapter 0.
			DataLevel _level = GlobalReference.data.levels.FromIndex(0, 3);
			Dictionary<string, object> _parameters = new Dictionary<string, object> { { "STARS", 2 }, { "MOVES", 14 }, { "UNDOS", 1 } };
			// The event name is the prefix plus chapter, "_" and index, so chapter 0, index 3
			// gives PLAY_PASSED_0_3.
			string _passed = Printed(() => GlobalReference.analytics.Log(AnalyticsManager.EVENT_PLAY_PASSED + _level.chapter + "_" + _level.index, _parameters));
			Assert.Contains("Analytics: PLAY_PASSED_0_3 {STARS=2, MOVES=14, UNDOS=1}" + _user, _passed);
		}

		[Fact]
		public void NotificationsRegisterAtStartAndOnRequestAndClearTheBadgeOnFocus()
		{
			string _token = null;
			// Subscribing before Start catches the token issued at start.
			Pushwoosh.Instance.OnRegisteredForPushNotifications += _t => _token = _t;
			Program.Start();
			Assert.NotNull(_token);

			// The service refuses: the caller hears it, and the NOTIFY dialog stays open.
			Pushwoosh.ApplicationCode = null;
			bool? _result = null;
			GlobalReference.notifications.Register(_ok => _result = _ok);
			// The wait lets the callback arrive, and it reports false.
			Program.Do("wait 0.1");
			Assert.False(_result);
			Program.Do("tap Notifications");
			Program.Do("wait 0.3");
			Program.Do("tap Notify");
			Assert.Contains("dialogs: NOTIFY", Program.Do("look"));

			Pushwoosh.Instance.SetBadgeNumber(3);
			// Losing focus leaves the badge at 3, and regaining focus clears it to 0.
			Engine.ApplicationFocus(false);
			Assert.Equal(3, Pushwoosh.Instance.badgeNumber);
			Engine.ApplicationFocus(true);
			Assert.Equal(0, Pushwoosh.Instance.badgeNumber);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void QualityFollowsTheScreenIntoTk2dAndTheJellyAtlas()
		{
			// The large screen at start selects the 4x platform. The finally block restores
			// 1280x720 so other tests keep the default size.
			Engine.SetScreen(2560, 1440);
			try
			{
				Program.Start();
			}
			finally
			{
				Engine.SetScreen(1280, 720);
			}
			Assert.Equal("4x", tk2dSystem.CurrentPlatform);
			Material _jellies = UnityEngine.Object.FindObjectOfType<SolsaVoQualityManageMaterials>().materials[0].sharedMaterial;
			Assert.Equal("Textures/Jellies@4x", _jellies.mainTexture.name);
		}

		[Fact]
		public void LanguageIsTheSystemsWhenSupportedUntilOneIsSetAndSaved()
		{
			try
			{
				// The environment variable sets the system language. Japanese is not supported, so
				// the game falls back to English.
				System.Environment.SetEnvironmentVariable("BRIVOMEX_LANGUAGE", "Japanese");
				Program.Start();
				Assert.Equal(SystemLanguage.English, Localizer.instance.GetLanguage());

				Engine.Reset();
				System.Environment.SetEnvironmentVariable("BRIVOMEX_LANGUAGE", "French");
				Program.Start();
				Program.Do("tap Settings");
				Assert.Contains("Title: RÉGLAGES", Program.Do("look"));
				// Set switches the language at once. After quit, the next start keeps English even
				// though the system language is still French.
				Localizer.instance.Set(SystemLanguage.English);
				Assert.Contains("Title: SETTINGS", Program.Do("look"));
				Program.Do("quit");

				Engine.Reset();
				Program.Start();
				Assert.Equal(SystemLanguage.English, Localizer.instance.GetLanguage());
				Assert.Empty(Engine.exceptions);
			}
			finally
			{
				// Clearing the variable keeps the language from leaking into later tests.
				System.Environment.SetEnvironmentVariable("BRIVOMEX_LANGUAGE", null);
			}
		}
	}
}
