/*
 * Exercises the level map end to end through the host program. Each test resets the engine, seeds
 * saved progression with a star count per level and a point at which the previous-visit snapshot
 * is taken, saves, opens the map with "tap Play", then reads the "look" text and the scene
 * objects. OpenMap is the shared setup and has to run before Level, path and AssertAvatarAt,
 * because those find objects by name in the map scene it loads. The tests cover level states,
 * connectors, scrolling, avatar placement, tapping levels, the animation for levels finished since
 * the last visit, and the map's other buttons.
 */
using System.Linq;
using BrivoMex.Data;
using BrivoMex.Host;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	/// <summary>The map (issue 6), driven through the host's own Start and Do.</summary>
	public class MapTests : EngineTest
	{
		/// <summary>
		/// Reads the live global data on each access, so after every reset it points at the player
		/// that Program.Start created.
		/// </summary>
		static DataPlayer player { get { return GlobalReference.data.player; } }
		/// <summary>
		/// Found by name on every access, so it always refers to the current map scene's Path
		/// object, even after OpenMap reloads the map.
		/// </summary>
		static Transform path { get { return GameObject.Find("Path").transform; } }

		/// <summary>
		/// Starts the program, records levels 1..n with these stars as finished levels do (the first seen of
		/// them also in the snapshot of the last map visit), and opens the map from the menu.
		/// </summary>
		static void OpenMap(int seen, params int[] stars)
		{
			// Resetting first gives each call a fresh engine, which lets one test call OpenMap
			// several times.
			Engine.Reset();
			Program.Start();
			for (int _i = 0; _i < stars.Length; _i++)
			{
				// The snapshot is taken just before level seen+1 is recorded, so levels 1..seen
				// count as already seen and the rest as newly finished. For example, OpenMap(0, 3)
				// snapshots before anything is recorded, so level 1's three stars are new and get
				// animated.
				if (_i == seen) player.Progression_SetPrevious();
				// Time 65+i seconds and moves 10+i differ for each level. Level 4 (i = 3) gets 68
				// s and 13 moves, which its dialog later shows as 1:08 and 13.
				player.Progression_Set("LEVEL " + (_i + 1), 65f + _i, stars[_i], 0, 10 + _i, 0);
			}
			// When seen is at or past the number of levels, the snapshot comes after all of them
			// and nothing counts as new; this also covers a call with no stars at all.
			if (seen >= stars.Length) player.Progression_SetPrevious();
			// Saving puts the seeded progression into the stored data that later Load calls in the
			// tests read back.
			GlobalReference.data.Save();
			Program.Do("tap Play");
			// Gives the map scene a second to finish loading before the test inspects it.
			Program.Do("wait 1");
		}

		static Transform Level(int n)
		{
			return GameObject.Find("Level " + n).transform;
		}

		static void AssertAvatarAt(int n)
		{
			// The avatar should sit at a fixed offset from its level's local position; the 0.01
			// tolerance absorbs float drift from its move.
			Vector3 _expected = Level(n).localPosition + new Vector3(-187f, -89f, -20f);
			Assert.True(Vector3.Distance(_expected, GameObject.Find("Avatar").transform.localPosition) < 0.01f);
		}

		[Fact]
		public void MapShowsLevelsByProgress()
		{
			OpenMap(0);
			// With no progress, level 1 is Ready and every other level is Locked. Level 5 also
			// carries a star lock of 4, which the dialog test hits.
			Assert.Contains("levels: 1 Ready, 2 Locked, 3 Locked, 4 Locked, 5 Locked lock 4, 6 Locked, 7 Locked, 8 Locked, 9 Locked, 10 Locked, 11 Locked, 12 Locked\n", Program.Do("look"));
			Assert.All(Object.FindObjectsOfType<MapButton>(), _b => Assert.Equal((_b.levelIndex + 1).ToString(), _b.text.text));
			tk2dTiledSprite[] _connectors = path.GetComponentsInChildren<tk2dTiledSprite>();
			// There is one tiled connector per adjacent pair of levels, so LEVELS - 1 of them. The
			// first one's width equals the distance from level 1 to level 2.
			Assert.Equal(Scenes.LEVELS - 1, _connectors.Length);
			Assert.Equal(Vector3.Distance(Level(1).localPosition, Level(2).localPosition), _connectors[0].dimensions.x, 2);
			AssertAvatarAt(1);

			// Three levels are finished and all are already seen, so nothing animates. Level 4 is
			// next, and the path is scrolled so that path x equals minus level 4's x.
			OpenMap(3, 3, 1, 2);
			Assert.Contains("levels: 1 Completed 3*, 2 Completed 1*, 3 Completed 2*, 4 Ready, 5 Locked, 6 Locked", Program.Do("look"));
			Assert.Equal(-Level(4).localPosition.x, path.localPosition.x, 2);
			AssertAvatarAt(4);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void TappingALevelPlaysItOrOpensItsDialogOrItsStarLock()
		{
			// All four levels are seen. Level 4 is completed with 2 stars, so tapping it opens its
			// dialog rather than playing it.
			OpenMap(4, 0, 0, 1, 2);
			Program.Do("tap Level 4");
			string _look = Program.Do("look");
			Assert.Contains("dialogs: LEVEL\n", _look);
			Assert.Contains("Chapter: 4\n", _look);
			Assert.Contains("Title: Sticky Start\n", _look);
			Assert.Contains("Time: 1:08\n", _look);
			Assert.Contains("Moves: 13\n", _look);
			// Two star icons are active, matching the 2 stars recorded for level 4.
			Assert.Equal(2, Object.FindObjectOfType<MapDialog_Level>().stars.Count(_s => _s.gameObject.activeSelf));
			Program.Do("tap Close");
			Assert.Contains("dialogs: none", Program.Do("look"));

			// The player holds 0+0+1+2 = 3 stars against level 5's lock of 4, so the dialog asks
			// for 1 more.
			Program.Do("tap Level 5");
			_look = Program.Do("look");
			Assert.Contains("dialogs: STAR LOCK\n", _look);
			Assert.Contains("Count: COLLECT 1 MORE STARS", _look);
			Program.Do("tap Okay");
			Program.Do("tap Level 4");
			// Play in the level dialog loads that level's scene, which appears in the command's
			// log as a SCENE entry.
			Assert.Contains("{SCENE=Play_Level_4}", Program.Do("tap Play"));

			// Raising level 4 to 3 stars brings the total to 4, which opens the lock, so tapping
			// level 5 plays it directly.
			OpenMap(4, 0, 0, 1, 3);
			Assert.Contains("{SCENE=Play_Level_5}", Program.Do("tap Level 5"));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void ReturningAfterALevelAnimatesTheProgressThenOffersShareAndThankYouOnce()
		{
			OpenMap(0, 3);
			Transform _star = Level(1).Find("Completed/Star 3");
			// While the progress animation runs, a tap on the level opens no dialog.
			Program.Do("tap Level 1");
			Assert.Contains("dialogs: none", Program.Do("look"));
			// The third star is already shown but has not yet grown to full scale.
			Assert.True(_star.gameObject.activeInHierarchy && _star.localScale.x < 1f);
			// Five seconds is enough for the animation to finish: the star reaches scale 1, the
			// map scrolls to level 2, and the avatar moves there.
			Program.Do("wait 5");
			Assert.Contains("levels: 1 Completed 3*, 2 Ready, 3 Locked", Program.Do("look"));
			Assert.Equal(1f, _star.localScale.x, 3);
			Assert.Equal(-Level(2).localPosition.x, path.localPosition.x, 2);
			AssertAvatarAt(2);
			Program.Do("tap Level 1");
			Assert.Contains("dialogs: LEVEL", Program.Do("look"));
			// After the save is reloaded, the previous-visit snapshot holds one level, so the
			// finished level counts as seen on the next visit.
			GlobalReference.data.Load();
			Assert.Single(player.progressionPrevious);

			// Nine levels at 3 stars bring the share dialog. A second open with no new levels
			// recorded shows no dialog.
			OpenMap(9, 3, 3, 3, 3, 3, 3, 3, 3, 3);
			Assert.Contains("dialogs: SHARE", Program.Do("look"));
			OpenMap(9);
			Assert.Contains("dialogs: none", Program.Do("look"));

			// Twelve levels at 3 stars bring the thank-you dialog. After Okay, a later open shows
			// none.
			OpenMap(11, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3);
			Assert.Contains("dialogs: THANK YOU", Program.Do("look"));
			Program.Do("tap Okay");
			OpenMap(12);
			Assert.Contains("dialogs: none", Program.Do("look"));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void MapButtonsOpenTheirDialogsAndDraggingScrollsTheMapAndItsLayers()
		{
			OpenMap(0);
			Program.Do("tap Settings");
			Assert.Contains("dialogs: SETTINGS", Program.Do("look"));
			Program.Do("tap Close");
			Program.Do("tap Share");
			Assert.Contains("dialogs: SHARE", Program.Do("look"));
			Program.Do("tap Close");

			Transform _stars = GameObject.Find("Stars").transform;
			Transform _nebula = GameObject.Find("Nebula").transform;
			// A 400-unit drag to the left scrolls the path by at least 400 units but never past
			// the last level, at -LEVELS * MAP_STEP.
			Program.Do("swipe -400 0");
			Program.Do("wait 3");
			float _x = path.localPosition.x;
			Assert.InRange(_x, -Scenes.LEVELS * Scenes.MAP_STEP + 1f, -400f);
			// The parallax layers are chained: the stars' x is MAP_STARS_X + path x *
			// MAP_STARS_SPEED, and the nebula's x follows the stars' world x scaled by
			// MAP_NEBULA_MULTI.
			Assert.Equal(Scenes.MAP_STARS_X + _x * Scenes.MAP_STARS_SPEED, _stars.position.x, 2);
			Assert.Equal(Scenes.MAP_NEBULA_X + _stars.position.x * Scenes.MAP_NEBULA_MULTI, _nebula.localPosition.x, 2);
			// An oversized swipe clamps exactly at the end of the map.
			Program.Do("swipe -8000 0");
			Program.Do("wait 3");
			Assert.Equal(-Scenes.LEVELS * Scenes.MAP_STEP, path.localPosition.x, 2);

			// ComingSoon reuses the thank-you dialog, and Cafe loads the Kitchen scene.
			Program.Do("tap ComingSoon");
			Assert.Contains("dialogs: THANK YOU", Program.Do("look"));
			Program.Do("tap Okay");
			Assert.Contains("{SCENE=Kitchen}", Program.Do("tap Cafe"));
			Assert.Empty(Engine.exceptions);
		}
	}
}
