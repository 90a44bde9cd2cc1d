using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// Level 2, movable blocks and a button, in lanes along x (x right, y up, z the lane):
	///
	///   z  0   Brawn (selected) at (3, 1) on a floor x = 0..6; the button at (4, 1) toggles the
	///          hideable wall at (5, 1), moves the block at (3, 4) to (5, 4) and back, and turns the
	///          block at (0, 4) (to (0, 6) and back) automatic; the exit at (0, 1), a pastry at (1, 1)
	///   z -1   a hazard sweeping x = 0..6 at y = 1 (speed 3, no waits) over one floor cell (3, 0)
	///   z  1   one floor cell (3, 0), beside where the lift waits
	///   z  2   Bianca rides a lift from (0, 0) to (3, 0) (speed 2, wait 2) and back (speed 1, wait 1)
	///   z  4   a pusher from (0, 1) waits 1, pushes the crate at (1, 1) two cells (speed 2), waits
	///          0.5, then one more cell, crushing it against the wall at (4, 1), and stops
	/// </summary>
	public static partial class Scenes
	{
		static partial void Register_Level_2()
		{
			Level(2, b =>
			{
				b.Blocks(0, 6, 0, 0);
				b.Jelly<Jelly_Brawn>("Brawn", 3, 1);
				BlockHideable _wall = LevelObjects.Hideable(b, 5, 1, 0);
				BlockMovable _mover = LevelObjects.Movable(b, "Mover", 3, 4, 0, false, true, false, false,
					LevelObjects.Leg(b, 5, 4, 0, 4f, 0f), LevelObjects.Leg(b, 3, 4, 0, 4f, 0f));
				BlockMovable _shuttle = LevelObjects.Movable(b, "Shuttle", 0, 4, 0, false, true, false, false,
					LevelObjects.Leg(b, 0, 6, 0, 2f, 0f), LevelObjects.Leg(b, 0, 4, 0, 2f, 0f));
				TriggerAction[] _actions =
				{
					_wall.gameObject.AddComponent<TriggerAction_ToggleHideable>(),
					_mover.gameObject.AddComponent<TriggerAction_ToggleMovable>(),
					_shuttle.gameObject.AddComponent<TriggerAction_ToggleMovable_Automatic>()
				};
				LevelObjects.Button(b, 4, 1, 0, _actions, _actions);
				b.Exit(0, 1);
				b.Pastry(1, 1);

				b.Block(3, 0, -1);
				LevelObjects.Movable(b, "Hazard", 0, 1, -1, true, true, true, true,
					LevelObjects.Leg(b, 6, 1, -1, 3f, 0f), LevelObjects.Leg(b, 0, 1, -1, 3f, 0f));

				b.Jelly<Jelly_Bianca>("Bianca", 0, 1, 2);
				LevelObjects.Movable(b, "Lift", 0, 0, 2, true, true, true, false,
					LevelObjects.Leg(b, 0, 0, 2, 1f, 1f), LevelObjects.Leg(b, 3, 0, 2, 2f, 2f));
				b.Block(3, 0, 1);

				b.Blocks(0, 4, 0, 0, 4);
				LevelObjects.Movable(b, "Pusher", 0, 1, 4, true, false, true, false,
					LevelObjects.Leg(b, 0, 1, 4, 2f, 1f), LevelObjects.Leg(b, 2, 1, 4, 2f, 0.5f), LevelObjects.Leg(b, 3, 1, 4, 2f, 0f));
				b.Crate(1, 1, 4);
				b.Block(4, 1, 4);

				b.Waypoint(new Vector3(-6f, 8f, -12f), new Vector3(3f, 0f, 2f));
				b.Waypoint(new Vector3(10f, 6f, -12f), new Vector3(3f, 0f, 2f));
			});
		}

		/// <summary>Builders for the level objects the levels share (levels 2 to 4 show each first), with blank art.</summary>
		public static class LevelObjects
		{
			/// <summary>A marker on a cell and the leg to it: its speed and the wait on arrival.</summary>
			public static MarkerMove Leg(LevelBuilder b, int x, int y, int z, float speed, float interval)
			{
				Marker _marker = b.Cell("Marker", x, y, z).AddComponent<Marker>();
				return new MarkerMove { marker = _marker, speed = speed, interval = interval, easeType = TweenHelper.EaseType.Linear };
			}

			/// <summary>A block walking its legs in order (hazards kill what they touch and stay off the grid).</summary>
			public static BlockMovable Movable(LevelBuilder b, string name, int x, int y, int z, bool playOnAwake, bool loop, bool automatic, bool hazard, params MarkerMove[] legs)
			{
				GameObject _go = b.Cell(name, x, y, z);
				BlockMovable_Data _data = _go.AddComponent<BlockMovable_Data>();
				_data.markers = legs;
				_data.playOnAwake = playOnAwake;
				_data.loop = loop;
				_data.automatic = automatic;
				_data.hazard = hazard;
				BlockMovable _block = _go.AddComponent<BlockMovable>();
				_block.data = _data;
				_block.asset = Obj("Asset", _go.transform);
				return _block;
			}

			/// <summary>A block that opens and closes through its "Open" and "Close" clips (closed, it leaves the grid).</summary>
			public static BlockHideable Hideable(LevelBuilder b, int x, int y, int z)
			{
				GameObject _go = b.Cell("Hideable", x, y, z);
				Animation _animation = _go.AddComponent<Animation>();
				_animation.AddClip(AnimClip("Open", 0.2f, At(0.2f, "Event_Opened")), "Open");
				_animation.AddClip(AnimClip("Close", 0.2f, At(0.2f, "Event_Closed")), "Close");
				BlockHideable _block = _go.AddComponent<BlockHideable>();
				_block.asset = Obj("Asset", _go.transform);
				_block.asset.AddComponent<MeshRenderer>();
				_block.animationOpen = "Open";
				_block.animationClose = "Close";
				return _block;
			}

			/// <summary>A pressure button with its down and up clips (seconds long each) and its enter and exit actions; it keeps off the grid.</summary>
			public static TriggerButton Button(LevelBuilder b, int x, int y, int z, TriggerAction[] enter, TriggerAction[] exit, float seconds = 1f)
			{
				GameObject _go = b.Cell("Button", x, y, z);
				Animation _animation = _go.AddComponent<Animation>();
				_animation.AddClip(AnimClip("Button Down", seconds), "Button Down");
				_animation.AddClip(AnimClip("Button Up", seconds), "Button Up");
				TriggerButton_Data _data = _go.AddComponent<TriggerButton_Data>();
				_data.actionsEnter = enter;
				_data.actionsExit = exit;
				TriggerButton _button = _go.AddComponent<TriggerButton>();
				_button.data = _data;
				return _button;
			}

			public static TriggerSpikes Spikes(LevelBuilder b, int x, int y, int z)
			{
				return b.Cell("Spikes", x, y, z).AddComponent<TriggerSpikes>();
			}

			public static TriggerSaw Saw(LevelBuilder b, int x, int y, int z)
			{
				TriggerSaw _saw = b.Cell("Saw", x, y, z).AddComponent<TriggerSaw>();
				_saw.blade = Obj("Blade", _saw.transform).transform;
				return _saw;
			}

			/// <summary>A crate that goes home through the exit.</summary>
			public static Treasure Treasure(LevelBuilder b, int x, int y, int z)
			{
				Interactable _crate = b.Crate(x, y, z);
				_crate.name = "Treasure";
				return _crate.gameObject.AddComponent<Treasure>();
			}

			/// <summary>A disco ball with its laser (Off, Charging and Firing looks).</summary>
			public static DiscoBall DiscoBall(LevelBuilder b, int x, int y, int z)
			{
				DiscoBall _ball = b.Cell("DiscoBall", x, y, z).AddComponent<DiscoBall>();
				LaserEmitter _laser = Add<LaserEmitter>("Laser", _ball.transform);
				_laser.states = new[] { Obj("Off", _laser.transform), Obj("Charging", _laser.transform), Obj("Firing", _laser.transform) };
				return _ball;
			}

			/// <summary>A floor tile of colour states (interval seconds each) whose planes mesh takes the colour.</summary>
			public static Filter Filter(LevelBuilder b, int x, int y, int z, DiscoBall ball, params FilterState[] states)
			{
				GameObject _go = b.Cell("Filter", x, y, z);
				Filter _filter = _go.AddComponent<Filter>();
				_filter.planes = Obj("Planes", _go.transform);
				Mesh _mesh = new Mesh();
				_mesh.vertices = new[] { new Vector3(-0.5f, 0.5f, -0.5f), new Vector3(0.5f, 0.5f, -0.5f), new Vector3(-0.5f, 0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f) };
				_filter.planes.AddComponent<MeshFilter>().sharedMesh = _mesh;
				_filter.discoball = ball;
				_filter.states = states;
				_filter.colorEase = TweenHelper.EaseType.Linear;
				return _filter;
			}
		}
	}
}
