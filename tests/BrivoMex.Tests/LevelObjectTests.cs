/*
 * Plays levels 2, 3, 4 and 11 through the host's text commands and checks level objects by their
 * positions, states and grid cells. Play boots the host, runs an optional setup before LoadLevel,
 * skips the intro, waits for the Play state and only then stamps start. Because Until(float)
 * measures from that stamp, every timing in the tests is seconds into play, not since boot. Find
 * and At search the level's children, inactive ones included, by name or by cell. Near allows 0.05
 * units of slack for objects caught in motion.
 */
using System;
using System.Linq;
using BrivoMex.Data;
using BrivoMex.Host;
using CymeLio.Localization;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	/// <summary>The level objects of levels 2 to 4 (issue 8), played through the host.</summary>
	public class LevelObjectTests : EngineTest
	{
		static PlayLevel level { get { return PlayGlobal.level; } }
		/// <summary>
		/// Time.time at the moment the level reached Play; the zero point for Until(float).
		/// </summary>
		float start;

		/// <summary>Starts the host, loads level n as the map does (after setup), skips the intro and runs into Play.</summary>
		void Play(int n, Action setup = null)
		{
			Program.Start();
			// Setup runs after Start but before the level loads, so changes such as adding owned
			// food are in place when the level builds its objects.
			if (setup != null) setup();
			GlobalReference.game.LoadLevel(n - 1);
			Program.Do("wait 0.5");
			Program.Do("tap Skip");
			// Waits up to ten seconds for the intro to end. Stamping start after this wait keeps
			// each test's timeline independent of load time.
			Until(() => level.state == PlayLevel.State.Play, 10f);
			start = Time.time;
		}

		/// <summary>Runs until t seconds into play.</summary>
		void Until(float t)
		{
			// Runs only the remainder of the time: with start at 3.0 and Time.time at 3.5,
			// Until(0.75f) runs 0.25 seconds.
			Engine.Run(start + t - Time.time, Program.STEP);
		}

		static T Find<T>(string name) where T : Component
		{
			// Inactive children are included, so objects the level has hidden can still be found.
			// First throws when no child has the name.
			return level.GetComponentsInChildren<T>(true).First(_c => _c.name == name);
		}

		static T At<T>(int x, int y, int z) where T : Component
		{
			// Matches by grid cell rather than by name, returning the first child of type T whose
			// cell equals (x, y, z).
			return level.GetComponentsInChildren<T>(true).First(_c => Cell(_c) == new Vector3(x, y, z));
		}

		static bool Near(Vector3 expected, Component c)
		{
			// A Euclidean tolerance of 0.05 units absorbs small float error in moving blocks while
			// still rejecting a neighbouring cell.
			return Vector3.Distance(expected, c.transform.position) < 0.05f;
		}

		[Fact]
		public void MovableBlocksKeepTheirLegsCarryPushCrushKillAndUndoPutsThemBack()
		{
			Play(2);
			BlockMovable _lift = Find<BlockMovable>("Lift"), _pusher = Find<BlockMovable>("Pusher");
			Jelly _brawn = Find<Jelly>("Brawn"), _bianca = Find<Jelly>("Bianca");
			Interactable _crate = Find<Interactable>("Crate");
			// The samples at 0.75, 1.75, 2.75 and 5 seconds catch the lift at its start, mid-way,
			// at its far end and on its way back. Bianca rides one cell above it, and the crate
			// stays one cell ahead of the pusher until it is crushed.
			Program.Do("swipe -200 0");
			Until(0.75f);
			Assert.True(Near(new Vector3(0f, 0f, 2f), _lift));
			Until(1.75f);
			Assert.InRange(_lift.transform.position.x, 1.4f, 1.6f);
			Assert.True(Near(_lift.transform.position + Vector3.up, _bianca));
			Assert.True(Near(_pusher.transform.position + Vector3.right, _crate));
			Until(2.75f);
			Assert.True(Near(new Vector3(3f, 0f, 2f), _lift));
			Assert.True(Near(new Vector3(3f, 1f, 2f), _bianca));
			Assert.Equal(Interactable.State.Dead, _crate.state);
			Until(5f);
			Assert.InRange(_lift.transform.position.x, 2.4f, 2.6f);
			Assert.True(Near(new Vector3(3f, 1f, 4f), _pusher));

			// A single undo puts every block, the jelly it carried and the crushed crate back
			// where they were before the swipe.
			Program.Do("tap Undo");
			Assert.True(Near(new Vector3(0f, 0f, 2f), _lift));
			Assert.True(Near(new Vector3(0f, 1f, 2f), _bianca));
			Assert.True(Near(new Vector3(0f, 1f, 4f), _pusher));
			Assert.True(Near(new Vector3(1f, 1f, 4f), _crate));
			Assert.Equal(Interactable.State.Normal, _crate.state);
			Assert.Equal(new Vector3(3f, 1f, 0f), Cell(_brawn));

			Program.Do("swipe 0 -200");
			// The later downward swipe must kill Brawn within three seconds.
			Assert.True(Until(() => _brawn.dead, 3f));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void AButtonRunsItsEnterAndExitActionsAndUndoRestoresItAndTheBlocks()
		{
			Play(2);
			TriggerButton _button = Find<TriggerButton>("Button");
			Animation _clips = _button.GetComponent<Animation>();
			BlockHideable _wall = Find<BlockHideable>("Hideable");
			BlockMovable _mover = Find<BlockMovable>("Mover"), _shuttle = Find<BlockMovable>("Shuttle");
			// Stepping onto the button turns it on and plays Button Down. A second later the enter
			// actions have run: the wall is closed and gone from its cell, the mover has moved and
			// the shuttle runs on its own.
			Program.Do("swipe 200 0");
			Assert.True(_button.on);
			Assert.True(_clips["Button Down"].enabled);
			Program.Do("wait 1");
			Assert.Equal(BlockHideable.State.Closed, _wall.state);
			Assert.Null(level.grid.At(5f, 1f, 0f));
			Assert.True(Near(new Vector3(5f, 4f, 0f), _mover));
			Assert.True(_shuttle.data.automatic);
			Assert.False(Near(new Vector3(0f, 4f, 0f), _shuttle));

			// Stepping off runs the exit actions, which reverse each of those.
			Program.Do("swipe -200 0");
			Assert.False(_button.on);
			Assert.True(_clips["Button Up"].enabled);
			Program.Do("wait 1");
			Assert.Equal(BlockHideable.State.Open, _wall.state);
			Assert.Same(_wall.grid, level.grid.At(5f, 1f, 0f));
			Assert.True(Near(new Vector3(3f, 4f, 0f), _mover));
			Assert.False(_shuttle.data.automatic);

			// Undo restores the button, the wall, the mover and Brawn together as they were after
			// the first swipe.
			Program.Do("tap Undo");
			Assert.True(_button.on);
			Assert.Equal(BlockHideable.State.Closed, _wall.state);
			Assert.Null(level.grid.At(5f, 1f, 0f));
			Assert.True(Near(new Vector3(5f, 4f, 0f), _mover));
			Assert.Equal(new Vector3(4f, 1f, 0f), Cell(Find<Jelly>("Brawn")));
			Assert.Empty(Engine.exceptions);
		}

		/// <summary>
		/// Level 11: Bianca, upright again after four rolls, reaches the button along the ceiling; it
		/// squashes her to 0.7 along its up axis, and a half turn that leaves her on it keeps that.
		/// </summary>
		[Fact]
		public void AButtonSquashesItsOccupierToSeventyPercentAlongItsUpAxis()
		{
			Play(11);
			Jelly _bianca = Find<Jelly>("Bianca");
			// Each wait lets the preceding turn or roll settle before the next input, so the
			// inputs must stay in this order with these pauses.
			foreach (string _c in new[] { "swipe 200 0", "tap Bianca", "tap Bianca", "tap Bianca", "tap Bianca", "wait 0.5", "key LeftArrow", "wait 1", "key LeftArrow", "wait 1", "swipe -200 0", "wait 1", "swipe -200 0", "wait 0.3", "swipe -200 0", "wait 1.5" })
				Program.Do(_c);
			Assert.Equal(new Vector3(3f, 3f, 0f), Cell(_bianca));
			// Compared to three decimal places because the scale is a float.
			Assert.Equal(0.7f, _bianca.transform.localScale.y, 3);
			Program.Do("key UpArrow");
			Program.Do("wait 0.5");
			Assert.Equal(Vector3.down, level.orientation.down);
			Assert.Equal(0.7f, _bianca.transform.localScale.y, 3);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void CratesArePushedFallMeetSpikesAndSawsAndTheExitWantsTheTreasuresLeft()
		{
			Play(3);
			// The crates are picked by their starting cells, so these lookups must run before any
			// swipe moves them.
			Interactable _falling = At<Interactable>(1, 1, 0), _sawn = At<Interactable>(3, 1, 1), _spiked = At<Interactable>(4, 1, 0);
			Treasure _treasure = At<Treasure>(7, 1, 0);
			Program.Do("swipe 200 0");
			Assert.Equal(new Vector3(2f, 0f, 0f), _falling.transform.position);
			Program.Do("swipe 200 0");
			Program.Do("swipe 200 0");
			Program.Do("swipe 0 200");
			Assert.Equal(Interactable.State.Dead, _sawn.state);
			Assert.False(_sawn.grid.active);
			Program.Do("swipe 0 -200");
			Program.Do("swipe 200 0");
			// Impailed is the state name as the enum spells it; states[1] is the object the spiked
			// crate shows in that state.
			Assert.Equal(Interactable.State.Impailed, _spiked.state);
			Assert.True(_spiked.states[1].activeSelf);
			Program.Do("swipe 200 0");
			Program.Do("swipe 200 0");
			Program.Do("swipe 200 0");
			Assert.True(_treasure.home);
			Assert.False(_treasure.gameObject.activeSelf);

			// Brute reaches the exit while a treasure is still out, so it is not home and a speech
			// line appears.
			Program.Do("swipe 200 0");
			Jelly _brute = Find<Jelly>("Brute");
			Assert.Equal(new Vector3(8f, 1f, 0f), Cell(_brute));
			Assert.False(_brute.home);
			// The speech text is one of three exit-treasure keys, so any of the localized strings
			// 0 to 2 is accepted.
			Assert.Contains(UnityEngine.Object.FindObjectOfType<PlayUISpeech>().text.text, Enumerable.Range(0, 3).Select(_i => Localizer.instance.Get("PLAY EXIT TREASURE " + _i)));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void AJellyCollectsPastriesAndUnownedFoodAndTheStarsFollowThePastries()
		{
			// Owning PlanetaryPretzel hides its pickup at (1,1,0), so only the unowned
			// TemporalTimeTart is collected later.
			Play(4, () => GlobalReference.data.player.food.Add(DataFood.Type.PlanetaryPretzel));
			Assert.False(At<Collect>(1, 1, 0).gameObject.activeSelf);
			Collect _pastry = At<Collect>(3, 1, 0);
			Program.Do("swipe 200 0");
			Assert.True(_pastry.collected);
			Assert.False(_pastry.asset.activeSelf);
			Assert.True(_pastry.particlesCollect.isPlaying);
			Assert.True(Playing("COLLECT"));
			// One of three pastries has been collected, so the counter reads 1/3 and the level
			// holds one star; each further pastry adds a star.
			Assert.Equal("1/3", PlayGlobal.ui.textCollects.text);
			Assert.Equal(1, level.stars);
			Program.Do("swipe 200 0");
			Assert.Equal(2, level.stars);
			Program.Do("swipe 200 0");
			Assert.True(Playing("COLLECT SPECIAL"));
			Assert.Equal(new[] { DataFood.Type.TemporalTimeTart }, level.collects.foodCollected);
			Assert.Empty(Engine.exceptions);
		}

		static bool Playing(string clip)
		{
			// Looks only under the audio object, for a source that is both playing and holds the
			// named clip.
			return GlobalReference.audio.GetComponentsInChildren<AudioSource>().Any(_s => _s.isPlaying && _s.clip.name == clip);
		}

		[Fact]
		public void AFilterCyclesAndItsDiscoBallLasersAJellyOfAnotherColourUntilTheRevive()
		{
			Play(4);
			Mesh _mesh = Find<Filter>("Filter").planes.GetComponent<MeshFilter>().mesh;
			LaserEmitter _laser = Find<LaserEmitter>("Laser");
			Jelly _bianca = Find<Jelly>("Bianca");
			float _red = _mesh.colors[0].r;
			// The red channel of the filter's first vertex colour must change and then return
			// within 1.1 seconds each, showing one full cycle.
			Assert.True(Until(() => _mesh.colors[0].r != _red, 1.1f));
			Assert.True(Until(() => _mesh.colors[0].r == _red, 1.1f));

			Program.Do("swipe 0 -200");
			Assert.True(Until(() => _bianca.dead, 1.6f));
			Assert.Equal(LaserEmitter.State.Firing, _laser.state);
			Assert.Same(_bianca.grid, _laser.hit);
			// The revive returns the level to Play within two seconds, and the laser is then off
			// again with its first state object shown.
			Assert.True(Until(() => level.state == PlayLevel.State.Play, 2f));
			Assert.False(_bianca.dead);
			Assert.Equal(LaserEmitter.State.Off, _laser.state);
			Assert.True(_laser.states[0].activeSelf);
			Assert.Empty(Engine.exceptions);
		}
	}
}
