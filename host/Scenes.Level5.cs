using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// Level 5, "Brain Power", in the z = 0 plane (x right, y up):
	///
	///   y  2      .  .  .  #  .  .  .      R Brain (selected), K computer, beside the brain once
	///   y  1      K  .  R  D  P  .  E      it rolls left; D a door (hideable block) the computer
	///   y  0      #  #  #  #  #  #  #      opens, walled above; P pastry, E exit
	///        x   -1  0  1  2  3  4  5
	/// </summary>
	public static partial class Scenes
	{
		static partial void Register_Level_5()
		{
			Level(5, b =>
			{
				b.Blocks(-1, 5, 0, 0);
				b.Block(2, 2);
				BlockHideable _door = LevelActors.Door(b, 2, 1);
				LevelActors.Computer(b, -1, 1, 0, _door.transform, _door.GetComponent<TriggerAction>());

				b.Jelly<Jelly_Brain>("Brain", 1, 1);
				b.Pastry(3, 1);
				b.Exit(5, 1);

				b.Waypoint(new Vector3(-6f, 6f, -10f), new Vector3(2f, 0f, 0f));
				b.Waypoint(new Vector3(9f, 4f, -10f), new Vector3(2f, 0f, 0f));
			});
		}

		/// <summary>Builders of the level actors of levels 5-8: computers, doors, portals, traps and robots.</summary>
		static partial class LevelActors
		{
			/// <summary>
			/// A hideable block that starts open (solid) and toggles when its action runs; its "Open"
			/// and "Close" tweens end the change.
			/// </summary>
			public static BlockHideable Door(LevelBuilder b, int x, int y, int z = 0)
			{
				GameObject _go = b.Cell("Door", x, y, z);
				BlockHideable _door = _go.AddComponent<BlockHideable>();
				_door.asset = Obj("Asset", _go.transform);
				_door.asset.AddComponent<MeshRenderer>();
				_door.animationOpen = "Open";
				_door.animationClose = "Close";
				Obj("Open", _go.transform).AddComponent<Tweener>().time = 0.3f;
				Obj("Close", _go.transform).AddComponent<Tweener>().time = 0.3f;
				_go.AddComponent<TriggerAction_ToggleHideable>();
				return _door;
			}

			/// <summary>
			/// A computer block: tappable (a one-cell collider) while a brain is beside it; running it
			/// turns the camera on target for a second, then runs the actions.
			/// </summary>
			public static BlockComputer Computer(LevelBuilder b, int x, int y, int z, Transform target, params TriggerAction[] actions)
			{
				GameObject _go = b.Cell("Computer", x, y, z);
				_go.AddComponent<BoxCollider>().size = Vector3.one;
				BlockComputer _computer = _go.AddComponent<BlockComputer>();
				_computer.asset = Obj("Asset", _go.transform);
				_computer.activityLights = Add<ParticleSystem>("Lights", _go.transform);
				_computer.activityAnimation = _go.AddComponent<Animation>();
				_computer.data = _go.AddComponent<BlockComputer_Data>();
				_computer.data.cameraTarget = new BlockComputer.CameraTarget { time = 1f, target = target };
				_computer.data.actions = actions;
				return _computer;
			}
		}
	}
}
