using BrivoMex.Host;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	/// <summary>
	/// Portals, traps, robots, computers and the six jellies' specials (issue 8, jobs 6-10) in levels 5-8
	/// (host/Scenes.Level5-8.cs), driven through the host's Start and Do. Taps wait half a second first,
	/// so no tap falls within a double tap of the one before.
	/// </summary>
	public class LevelActorTests : EngineTest
	{
		static PlayLevel level { get { return PlayGlobal.level; } }
		int specials;

		/// <summary>Starts level n as the game loads one (level 5 is star-locked on the map) and skips the intro.</summary>
		void Play(int n)
		{
			Engine.Reset();
			EventManager.Init();
			Program.Start();
			GlobalReference.game.LoadLevel(n - 1);
			Program.Do("wait 1");
			Program.Do("tap Skip");
			EventManager.AddListener("JELLY_SPECIAL", _ => specials++);
		}

		static T Get<T>(string name) where T : Component
		{
			return GameObject.Find(name).GetComponent<T>();
		}

		static void Tap(string name, int times = 1)
		{
			Program.Do("wait 0.5");
			for (int _i = 0; _i < times; _i++) Program.Do("tap " + name);
		}

		static void Swipe(int dx, int dy)
		{
			Program.Do("swipe " + dx + " " + dy);
		}

		[Fact]
		public void APortalSendsAJellyOrAPushedCrateToItsMarker()
		{
			Play(6);
			Jelly _bloat = Get<Jelly>("Bloat");
			Swipe(-200, 0);
			Assert.Equal(new Vector3(2, 1, 3), Cell(_bloat));
			Swipe(200, 0);
			Tap("Brute");
			Swipe(200, 0);
			Assert.Equal(new Vector3(1, 1, 0), Cell(Get<Jelly>("Brute")));
			Assert.Equal(new Vector3(2, 1, 3), Cell(Get<Interactable>("Crate")));
			Assert.Equal(new Vector3(2, 1, 3), Get<ParticleSystem>("Action").transform.position);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void ASawOrSpikesKillAJellyThatEnters()
		{
			Play(7);
			Jelly _bubbles = Get<Jelly>("Bubbles");
			Swipe(200, 0);
			Assert.True(_bubbles.dead);
			Assert.Equal(PlayLevel.State.Death, level.state);
			Program.Do("wait 2");
			Assert.Equal(new Vector3(2, 1, 0), Cell(_bubbles));
			Assert.False(_bubbles.dead);
			Swipe(-200, 0);
			Assert.True(_bubbles.dead);
			Assert.Equal(new Vector3(1, 1, 0), Cell(_bubbles));
		}

		/// <summary>
		/// The robot rolls 10 → 13 (breaking the crate on its way) and waits there facing +x, seeing 4
		/// cells. Bianca stepping into its line is lasered; once rewound out of sight it is forgotten.
		/// Bloat, then the nearer Bubbles, step into sight behind a block (the beam hits the block) and
		/// back out: the robot retargets, loses them and goes back to its patrol.
		/// </summary>
		[Fact]
		public void ARobotPatrolsLasersTheNearestJellyAndGoesBackToItsPatrol()
		{
			Play(8);
			Robot _robot = Object.FindObjectOfType<Robot>();
			Jelly _bianca = Get<Jelly>("Bianca");
			Program.Do("wait 1.5");
			Assert.Equal(new Vector3(13, 1, 0), _robot.transform.position);
			Assert.Equal(Interactable.State.Dead, level.interactables.stack[2].state);

			Tap("Bianca");
			Swipe(-200, 0);
			Program.Do("wait 0.5");
			Assert.True(_bianca.dead);
			Program.Do("wait 2");
			Assert.Equal(new Vector3(18, 1, 0), Cell(_bianca));

			Tap("Bloat");
			Swipe(0, -200);
			Assert.Equal(new Vector3(16, 1, 2), Cell(Get<Jelly>("Bloat")));
			Tap("Bubbles");
			Swipe(0, -200);
			Assert.True(Vector3.Angle(_robot.laser.transform.forward, new Vector3(2, 0, 2)) < 1f);
			Swipe(0, 200);
			Tap("Bloat");
			Swipe(0, 200);
			Assert.Equal(new Vector3(13, 1, 0), _robot.transform.position);
			Program.Do("wait 3");
			Assert.Equal(new Vector3(10, 1, 0), _robot.transform.position);
			Assert.Equal(LaserEmitter.State.Off, _robot.laser.state);
			Assert.True(level.jellies.stack.TrueForAll(_j => !_j.dead));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void ABrainBesideAComputerActivatesItAndTappingItRunsItsActions()
		{
			Play(5);
			BlockComputer _computer = Get<BlockComputer>("Computer");
			BlockHideable _door = Get<BlockHideable>("Door");
			Tap("Computer");
			Assert.False(_computer.activityLights.isPlaying);
			Swipe(-200, 0);
			Assert.True(_computer.activityLights.isPlaying);
			Tap("Computer");
			Assert.Equal(PlayCamera.Mode.Target, PlayGlobal.camera.mode);
			Assert.Same(_door.transform, PlayGlobal.camera.target);
			Assert.Equal(BlockHideable.State.Closing, _door.state);
			Program.Do("wait 1");
			Assert.False(_door.grid.active);
			Assert.Equal(PlayCamera.Mode.Follow, PlayGlobal.camera.mode);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void TheComputerRunsNoActionWhileTheWorldTurns()
		{
			Play(5);
			BlockHideable _door = Get<BlockHideable>("Door");
			Swipe(-200, 0);
			Engine.KeyDown(KeyCode.DownArrow);
			Tap("Computer");
			Assert.Equal(PlayLevel.State.Rotating, level.state);
			Engine.KeyUp(KeyCode.DownArrow);
			Program.Do("wait 1");
			Assert.Equal(BlockHideable.State.Open, _door.state);
			Assert.Empty(Engine.exceptions);
		}

		/// <summary>Each double tap raises JELLY_SPECIAL; undo takes back what the special did.</summary>
		[Fact]
		public void EachJellysSpecialDoesItsWorkAndUndoTakesItBack()
		{
			Play(6);
			Jelly_Bloat _bloat = Get<Jelly_Bloat>("Bloat");
			Tap("Bloat", 2);
			Assert.Same(_bloat.grid, level.grid.At(3, 2, 0));
			Swipe(-200, 0);
			Assert.Equal(new Vector3(3, 1, 0), Cell(_bloat));
			Tap("Undo");
			Assert.Null(level.grid.At(3, 2, 0));

			Play(7);
			Jelly _bubbles = Get<Jelly>("Bubbles"), _bianca = Get<Jelly>("Bianca");
			Tap("Bubbles", 2);
			Program.Do("wait 1");
			Assert.Equal(new Vector3(2, 3, 0), Cell(_bubbles));
			Tap("Bianca", 2);
			Program.Do("key UpArrow");
			Program.Do("wait 1");
			Assert.Equal(Vector3.up, level.orientation.down);
			Assert.Equal(new Vector3(2, 1, 0), Cell(_bubbles));
			Assert.Equal(new Vector3(5, 1, 0), Cell(_bianca));
			for (int _i = 0; _i < 3; _i++) Tap("Undo");
			Assert.Equal(new Vector3(2, 1, 0), Cell(_bubbles));
			Assert.True(_bianca.fallable);

			Play(8);
			Tap("Brawn");
			Swipe(200, 0);
			Assert.Equal(new Vector3(5, 1, 0), Cell(level.interactables.stack[1]));
			Tap("Undo");
			Tap("Brute", 2);
			Swipe(200, 0);
			Assert.Equal(Interactable.State.Dead, level.interactables.stack[0].state);
			Tap("Brawn", 2);
			Swipe(200, 0);
			Assert.Equal(new Vector3(6, 1, 0), Cell(level.interactables.stack[1]));
			for (int _i = 0; _i < 4; _i++) Tap("Undo");
			Assert.Equal(new Vector3(5, 1, 0), Cell(level.interactables.stack[1]));
			Assert.Equal(Interactable.State.Normal, level.interactables.stack[0].state);
			Tap("Brute");
			Swipe(200, 0);
			Assert.Equal(new Vector3(2, 1, 0), Cell(level.interactables.stack[0]));

			Play(5);
			BlockHideable _door = Get<BlockHideable>("Door");
			Swipe(-200, 0);
			Tap("Brain", 2);
			Program.Do("wait 1");
			Assert.False(_door.grid.active);
			Tap("Undo");
			Assert.True(_door.grid.active);
			Assert.Equal(6, specials);
			Assert.Empty(Engine.exceptions);
		}
	}
}
