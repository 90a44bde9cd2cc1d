using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// Level 8, "Brute Force": Brute and Brawn at work in the z = 0 plane, then a robot's yard
	/// (x 9..18, z 0..3, its floor at x = 9 joining the exit's), the robot R patrolling x 10..13
	/// at z = 0, always facing +x:
	///
	///   y  1   U  C  .  .  W  C  .  .  E      U Brute (selected), W Brawn, C crates, E exit
	///   y  0   #  #  #  #  #  #  #  #  #
	///        x 0  1  2  3  4  5  6  7  8
	///
	///   y 1, z 3   .  .  .  .  .  .  B  L  P  .      A Bianca, L Bloat, B Bubbles, P pastry; C a crate in
	///   y 1, z 2   .  .  .  .  .  .  .  .  .  .      the robot's path; # at (14, 1, 1) hides
	///   y 1, z 1   .  .  .  .  .  #  .  .  .  .      (15, 1, 2) and (16, 1, 2) from its laser,
	///   y 1, z 0   .  R  .  C  .  .  .  .  .  A      the floor at y = 0 under it all
	///            x 9  10 11 12 13 14 15 16 17 18
	/// </summary>
	public static partial class Scenes
	{
		static partial void Register_Level_8()
		{
			Level(8, b =>
			{
				b.Blocks(0, 8, 0, 0);
				for (int _z = 0; _z <= 3; _z++) b.Blocks(9, 18, 0, 0, _z);
				b.Block(14, 1, 1);

				b.Jelly<Jelly_Brute>("Brute", 0, 1);
				b.Jelly<Jelly_Brawn>("Brawn", 4, 1);
				b.Crate(1, 1);
				b.Crate(5, 1);
				b.Exit(8, 1);

				b.Jelly<Jelly_Bianca>("Bianca", 18, 1, 0);
				b.Jelly<Jelly_Bloat>("Bloat", 16, 1, 3);
				b.Jelly<Jelly_Bubbles>("Bubbles", 15, 1, 3);
				b.Crate(12, 1);
				LevelActors.Robot(b, 10, 1, 0, LevelActors.Stop(b, 13, 1, 0), LevelActors.Stop(b, 10, 1, 0));
				b.Pastry(17, 1, 3);

				b.Waypoint(new Vector3(-6f, 8f, -12f), new Vector3(4f, 0f, 0f));
				b.Waypoint(new Vector3(22f, 8f, -12f), new Vector3(14f, 0f, 1.5f));
			});
		}

		static partial class LevelActors
		{
			const float ROBOT_SPEED = 3f;
			const float ROBOT_WAIT = 4f;
			const float ROBOT_SIGHT = 4.05f;

			/// <summary>A robot's stop: its marker on the cell, facing +x, reached at ROBOT_SPEED, then ROBOT_WAIT there.</summary>
			public static MarkerMove Stop(LevelBuilder b, int x, int y, int z)
			{
				Marker _marker = b.Cell("RobotMarker", x, y, z).AddComponent<Marker>();
				_marker.transform.localRotation = Quaternion.LookRotation(Vector3.right);
				return new MarkerMove { marker = _marker, speed = ROBOT_SPEED, interval = ROBOT_WAIT, easeType = TweenHelper.EaseType.Linear };
			}

			/// <summary>
			/// A robot facing +x that patrols its stops, looking ROBOT_SIGHT cells ahead; its laser
			/// (Off, Charging, Firing looks) reaches as far.
			/// </summary>
			public static Robot Robot(LevelBuilder b, int x, int y, int z, params MarkerMove[] stops)
			{
				GameObject _go = b.Cell("Robot", x, y, z);
				_go.transform.localRotation = Quaternion.LookRotation(Vector3.right);
				Robot _robot = _go.AddComponent<Robot>();
				_robot.markers = stops;
				_robot.detectionRadius = ROBOT_SIGHT;
				_robot.laser = Add<LaserEmitter>("Laser", _go.transform);
				_robot.laser.states = new[] { Obj("Off", _robot.laser.transform), Obj("Charging", _robot.laser.transform), Obj("Firing", _robot.laser.transform) };
				_robot.laser.range = ROBOT_SIGHT;
				return _robot;
			}
		}
	}
}
