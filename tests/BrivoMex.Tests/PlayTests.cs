/*
 * Plays level 1 through the host program's Start and Do commands and checks the running level. It
 * covers loading and the intro, moves by swipe, camera turns that change gravity, death with its
 * save and rewind, undo, completion and results, the pause menu, and free look. Do runs several
 * commands in order and joins their logs. Play goes from the map into level 1 with the intro
 * skipped. Win plays a fixed swipe route that brings both jellies home. The static properties read
 * live globals, so they follow the current level even after a reload.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BrivoMex.Data;
using BrivoMex.Host;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	/// <summary>Playing level 1 (issue 7, its layout in host/Scenes.Level1.cs) through the host's Start and Do.</summary>
	public class PlayTests : EngineTest
	{
		static DataPlayer player { get { return GlobalReference.data.player; } }
		static PlayLevel level { get { return PlayGlobal.level; } }
		/// <summary>
		/// The two jellies are picked by their position in the level's jelly stack: index 0 and
		/// index 1.
		/// </summary>
		static Jelly bianca { get { return level.jellies.stack[0]; } }
		static Jelly brute { get { return level.jellies.stack[1]; } }
		static PlayCamera camera { get { return PlayGlobal.camera; } }

		static string Do(params string[] commands)
		{
			// string.Concat enumerates the lazy Select once and in order, so each command runs
			// exactly once, in sequence.
			return string.Concat(commands.Select(Program.Do));
		}

		/// <summary>From the map, level 1 with its intro skipped.</summary>
		static void Play()
		{
			Program.Start();
			// The half-second wait lets the level load before Skip ends the intro.
			Do("tap Play", "wait 1", "tap Level 1", "wait 0.5", "tap Skip");
		}

		/// <summary>Bianca home over the ledge (with the food); Brute refused at the exit, then home with a pastry.</summary>
		static void Win(System.Action refused = null)
		{
			Play();
			Do("swipe 100 0", "swipe 100 0", "swipe -100 0");
			// The callback runs between the two legs, at the moment Brute has been turned away at
			// the exit.
			if (refused != null) refused();
			Do("swipe 100 0", "swipe 100 0", "swipe -100 0", "swipe -100 0");
		}

		static bool Playing(string clip)
		{
			// True when any audio source under the play audio object is playing a clip with that
			// name.
			return PlayGlobal.audio.GetComponentsInChildren<AudioSource>().Any(_s => _s.isPlaying && _s.clip.name == clip);
		}

		[Fact]
		public void TappingLevel1LoadsItsPartsAndFliesTheIntroIntoPlay()
		{
			Program.Start();
			Do("tap Play", "wait 1", "tap Level 1");
			HashSet<string> _percents = new HashSet<string>();
			// Stepping one program step at a time for 40 steps reads the loading dialog's text
			// every frame, which catches intermediate percentages that a single long wait would
			// skip.
			for (int _i = 0; _i < 40; _i++)
			{
				Engine.Step(Program.STEP);
				GlobalDialog_Loading _loading = Object.FindObjectOfType<GlobalDialog_Loading>();
				if (_loading) _percents.Add(_loading.percent.text);
			}
			// Subset requires only that these three percentages were seen; other values may appear
			// too.
			Assert.Subset(_percents, new HashSet<string> { "LOADING 20%", "LOADING 30%", "LOADING 100%" });
			string _look = Do("wait 0.3", "look");
			Assert.Contains("scene: Play_Level_1 + Play_Dialogs, Play_UI, Play_Level_1_Game\ndialogs: INTRO\n", _look);
			Assert.Contains("Title: FIRST WOBBLE\n  Chapter: CHAPTER 1, LEVEL 1\n", _look);
			Assert.Equal(new[] { "Bianca", "Brute" }, level.jellies.stack.Select(_j => _j.name));
			Assert.True(level.collects.pastriesTotal == 3 && level.collects.food.Single() == DataFood.Type.ProtonPie);
			// The level holds 3 pastries, one food, 5 triggers and 1 interactable, and history
			// starts with a single snapshot.
			Assert.True(level.triggers.stack.Count == 5 && level.interactables.stack.Count == 1 && PlayGlobal.history.snapshots.Count == 1);

			// The camera flies the intro; an arrow key meanwhile turns nothing (gaps.md c7).
			Assert.Equal(PlayCamera.Mode.Intro, camera.mode);
			Vector3 _from = camera.transform.position;
			// During the intro the camera keeps flying, but an arrow key leaves the state at
			// Intro.
			Do("key RightArrow");
			Assert.NotEqual(_from, camera.transform.position);
			Assert.Equal(PlayLevel.State.Intro, level.state);
			_look = Do("tap Skip", "look");
			Assert.Contains("dialogs: none\n", _look);
			// Play starts with 5 undos, 1 life, 0 moves and gravity down, with Bianca at (0,1,0)
			// and selected.
			Assert.Contains("buttons: Undo, Menu, View\nlevel: Play, undos 5, lives 1, moves 0, down (0, -1, 0)\n  Bianca: (0, 1, 0) selected\n  Brute: (3, 1, 0)\n", _look);
			Assert.Equal(PlayCamera.Mode.Follow, camera.mode);
			Assert.True(Playing("MUSIC"));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void SwipesRollClimbPushAndRefuseEdgesATapSelectsADoubleTapRunsTheSpecial()
		{
			Play();
			Do("swipe 0 100", "swipe 100 0");
			Assert.Equal(new Vector3(1, 2, 0), Cell(bianca));
			// Waiting 0.6 s keeps this tap outside the half-second double-tap window of the last
			// swipe. Selecting Brute also retargets the camera.
			Do("wait 0.6", "tap Brute");
			Assert.Same(brute, level.jellies.jelly);
			Assert.Same(brute.transform, camera.target);
			Do("swipe 100 0", "swipe 100 0", "wait 1");
			Assert.Equal(new Vector3(5, 1, 0), Cell(brute));
			// The interactable ends one cell right of Brute and two cells lower, at (6,-1,0).
			Assert.Equal(new Vector3(6, -1, 0), Cell(level.interactables.stack[0]));
			Assert.Equal(3, level.statistics.moves);

			// Two taps within half a second: Bianca is selected, then sticks.
			Do("wait 0.6", "tap Bianca");
			// The first tap selects Bianca, who can still fall. The second tap lands within half a
			// second, counts as a double tap, and runs her special.
			Assert.True(level.jellies.jelly == bianca && bianca.fallable);
			Do("tap Bianca");
			Assert.False(bianca.fallable);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void TurningTheCameraFlipsGravityShowsFallArrowsAndIsRefusedWhileAJellyFalls()
		{
			Play();
			Do("swipe -100 0");
			Assert.True(bianca.falling);
			// A turn is refused while Bianca is falling: gravity stays down and the camera bank
			// stays at 0.
			Do("key RightArrow");
			Assert.Equal(Vector3.down, level.orientation.down);
			Assert.Equal(0f, camera.bank);
			Do("wait 1");
			Assert.Equal(new Vector3(-1, -4, 0), Cell(bianca));

			// Holding the key previews the turn, and Brute's fall arrow shows its good asset with
			// the bad one hidden.
			Engine.KeyDown(KeyCode.RightArrow);
			Engine.Run(0.1f);
			FallArrow _arrow = brute.GetComponentInChildren<FallArrow>();
			Assert.True(_arrow.assetGood.activeSelf && !_arrow.assetBad.activeSelf);
			Engine.KeyUp(KeyCode.RightArrow);
			Do("wait 2");
			// After release, gravity points right with a 90° bank, both jellies fall to new cells,
			// and the preview arrow is removed.
			Assert.True(level.orientation.down == Vector3.right && camera.bank == 90f);
			Assert.True(Cell(bianca) == new Vector3(7, -4, 0) && Cell(brute) == new Vector3(6, 1, 0));
			Assert.Null(brute.GetComponentInChildren<FallArrow>());
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void AJellyFallingToDeathSplatsSaveSpendsALifeAndRewindsWithoutLivesTheLevelReloads()
		{
			Play();
			// Rotating by 45 turns gravity to the left, which drops Bianca to her death.
			Do("rotate 45");
			Assert.Equal(Vector3.left, level.orientation.down);
			Assert.True(Until(() => bianca.dead));
			Assert.Equal(PlayLevel.State.Death, level.state);
			Assert.NotNull(camera.GetComponentInChildren<ParticleSystem>());
			Assert.True(Until(() => Object.FindObjectOfType<PlayDialog_Save>()));
			Assert.True(Until(() => level.state == PlayLevel.State.Play));
			Do("wait 0.1");
			// The save spends the only life and rewinds: Bianca is back at her start, gravity and
			// bank are reset, and the splat particles are gone.
			Assert.True(level.lives == 0 && !bianca.dead && Cell(bianca) == new Vector3(0, 1, 0));
			Assert.True(level.orientation.down == Vector3.down && camera.bank == 0f);
			Assert.Null(camera.GetComponentInChildren<ParticleSystem>());

			PlayLevel _first = level;
			Do("key LeftArrow");
			Assert.True(Until(() => bianca.dead));
			// With no lives left, a second death reloads the level as a new PlayLevel in Intro
			// with 1 life. The wait allows up to 8 s for this.
			Assert.True(Until(() => level && level != _first && level.state == PlayLevel.State.Intro, 8f));
			Assert.Equal(1, level.lives);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void UndoRestoresTheLastStateSpendsAnUndoAndStopsWhenNoneAreLeft()
		{
			// A tap within half a second of the last touch is a double tap, a button's too: wait first.
			Play();
			// Undo puts Bianca back at her start, plays REWIND and lowers the undo count from 5 to
			// 4.
			Do("swipe 100 0", "wait 0.6", "tap Undo");
			Assert.Equal(new Vector3(0, 1, 0), Cell(bianca));
			Assert.True(Playing("REWIND"));
			Assert.Contains("Undos: 4\n", Do("look"));

			Do("key RightArrow", "wait 1.5", "tap Brute");
			Assert.Same(brute, level.jellies.jelly);
			// One undo restores the state from before the turn: gravity, bank, Brute, the
			// interactable, and the selection back to Bianca.
			Do("wait 0.6", "tap Undo");
			Assert.True(level.orientation.down == Vector3.down && camera.bank == 0f && level.undos == 3);
			Assert.True(Cell(brute) == new Vector3(3, 1, 0) && Cell(level.interactables.stack[0]) == new Vector3(5, 1, 0));
			Assert.Same(bianca, level.jellies.jelly);

			// With no undos left, Undo does nothing and Bianca stays where the swipe put her.
			level.undos = 0;
			Do("swipe 100 0", "wait 0.6", "tap Undo");
			Assert.Equal(new Vector3(1, 2, 0), Cell(bianca));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void TheLastJellyHomeWithAStarCompletesTheLevelRecordsItAndShowsTheResults()
		{
			Win(() =>
			{
				Assert.True(bianca.home && level.jellies.jelly == brute && Cell(brute) == new Vector3(2, 1, 0));
				// The refusal line is one of four, so the check accepts any of them.
				Assert.Matches("  Speech: (Not without a star!|I need a pastry first.|Hungry... find me a star.|No stars, no home.)\n", Do("look"));
			});
			Assert.True(brute.home);
			Assert.Equal(PlayLevel.State.Outro, level.state);
			Vector3 _exit = PlayGlobal.exit.model.transform.position;
			// Half a second into the outro the speech and the Undo button are gone and the music
			// has stopped. By 3 s the exit model has moved and the passed event has been logged.
			string _log = Do("wait 0.5");
			Assert.DoesNotContain("Speech:", Do("look"));
			Assert.DoesNotContain("Undo", Do("look"));
			Assert.False(Playing("MUSIC"));
			_log += Do("wait 2.5");
			Assert.NotEqual(_exit, PlayGlobal.exit.model.transform.position);
			Assert.Contains("PLAY_PASSED_0_0 {STARS=1, MOVES=6, UNDOS=0}", _log);
			// Reloading the save confirms the record was written: 1 star, 6 moves and the Proton
			// Pie food.
			GlobalReference.data.Load();
			DataPlayerProgression _progression = player.Progression_FromName("LEVEL 1");
			Assert.True(_progression.stars == 1 && _progression.moves == 6);
			Assert.Equal(new[] { DataFood.Type.ProtonPie }, player.food);

			string _look = Do("look");
			Assert.Contains("dialogs: RESULTS, FOOD\n", _look);
			// One of the 3 pastries was collected. "0:0." accepts any single-digit second count.
			Assert.Matches("Collected: 1\n  CollectedTotal: 3\n  Time: 0:0.\n  Moves: 6\n(.|\n)*FoodName: Proton Pie\n", _look);
			// Later closes the food dialog and leaves the results with Replay and Continue.
			// Continue returns to the map with level 1 completed.
			Assert.Matches("dialogs: RESULTS\n(.|\n)*buttons: Replay, Continue\n", Do("tap Later", "wait 0.5", "look"));
			Assert.Contains("levels: 1 Completed 1*, 2 Ready, 3 Locked", Do("tap Continue", "wait 4", "look"));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void FoodsCafeLoadsTheKitchenOnce()
		{
			Win();
			Assert.True(Until(() => Object.FindObjectOfType<PlayDialog_Food>(), 6f));
			string _log = Do("wait 0.3", "tap Cafe");
			// Exactly one Kitchen SCENE entry and one loading dialog appear, so the Kitchen load
			// starts only once.
			Assert.Single(Regex.Matches(_log, "SCENE=Kitchen"));
			Assert.Single(Object.FindObjectsOfType<GlobalDialog_Loading>());
			Do("wait 1");
			Assert.Equal("Kitchen", Application.loadedLevelName);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void TheMenuShowsTheBestResultPausesAndClosesReloadsOpensSettingsAndGoesToTheMap()
		{
			Play();
			// Set after Play so the menu shows it: 125.7 s displays as 2:05, along with 2 stars
			// and 14 moves.
			player.Progression_Set("LEVEL 1", 125.7f, 2, 2, 14, 0);
			string _look = Do("tap Menu", "look");
			Assert.Contains("dialogs: MENU\n", _look);
			Assert.Contains("Level: 1\n  LevelTitle: First Wobble\n  Time: 2:05\n  Moves: 14\n", _look);
			Assert.Equal(2, Object.FindObjectOfType<PlayDialog_Menu>().stars.Count(_s => _s.activeSelf));
			// The open menu pauses the game with a time scale of 0, and Close restores 1.
			Assert.Equal(0f, Time.timeScale);
			Assert.Contains("dialogs: none\n", Do("tap Close", "look"));
			Assert.Equal(1f, Time.timeScale);

			// Settings stacks on top of the menu, and Close removes only the settings.
			Assert.Contains("dialogs: MENU, SETTINGS\n", Do("tap Menu", "tap Settings", "look"));
			Assert.Contains("dialogs: MENU\n", Do("tap Close", "look"));
			PlayLevel _first = level;
			Do("tap Reload");
			Assert.True(Until(() => level && level != _first && level.state == PlayLevel.State.Intro));
			Do("tap Skip", "tap Menu", "tap MainMenu", "wait 1");
			Assert.Equal("Map", Application.loadedLevelName);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void TheMenuShowsTheLevelPlayedInAChapterOtherThanTheFirst()
		{
			Program.Start();
			DataLevel _level = GlobalReference.data.levels.FromName("LEVEL 2");
			// Moving level 2 to chapter 1, index 0 makes the menu show "Level: 1", which is the
			// index plus one, together with its own title.
			_level.chapter = 1;
			_level.index = 0;
			player.Progression_Set("LEVEL 2", 125.7f, 2, 2, 14, 0);
			GlobalReference.game.Load(_level.scene);
			Assert.Contains("Level: 1\n  LevelTitle: Upside Down\n  Time: 2:05\n  Moves: 14\n", Do("wait 1", "tap Skip", "tap Menu", "look"));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void FreeLookTurnsByDragZoomsByPinchShowsEachJellysFallArrowsAndReturnsToPlay()
		{
			Play();
			Assert.Contains("buttons: ViewSwitch, ViewClose\n", Do("tap View", "look"));
			Assert.Equal(PlayCamera.Mode.View, camera.mode);
			Quaternion _rotation = camera.transform.rotation;
			// In view mode a drag turns the camera and an outward pinch raises the zoom radius
			// above ZOOM.
			Do("swipe 200 0", "wait 0.5");
			Assert.True(Quaternion.Angle(_rotation, camera.transform.rotation) > 1f);
			Do("pinch -200");
			Assert.True(camera.radius > PlayCamera.ZOOM);

			Do("tap ViewSwitch");
			Assert.Same(bianca.transform, camera.target);
			// ViewSwitch cycles the target, and only the current target shows its four fall
			// arrows.
			Assert.Equal(4, bianca.GetComponentsInChildren<FallArrow>().Length);
			Do("tap ViewSwitch");
			Assert.Same(brute.transform, camera.target);
			Assert.Empty(bianca.GetComponentsInChildren<FallArrow>());
			Assert.Equal(4, brute.GetComponentsInChildren<FallArrow>().Length);

			// ViewClose returns to follow mode, resets the zoom, targets the selected Bianca again
			// and removes the arrows.
			Assert.Contains("buttons: Undo, Menu, View\n", Do("tap ViewClose", "look"));
			Assert.Equal(PlayCamera.Mode.Follow, camera.mode);
			Assert.Equal(PlayCamera.ZOOM, camera.radius);
			Assert.Same(bianca.transform, camera.target);
			Assert.Empty(brute.GetComponentsInChildren<FallArrow>());
			Assert.Empty(Engine.exceptions);
		}
	}
}
