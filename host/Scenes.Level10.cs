using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// Level 10, "Pastry Run", in the z = 0 plane: Brain starts beside the computer, which she links
	/// to; the level-start tutorial COMPUTERS shows her how to run it (a tap on it, or her double
	/// tap), and running it shows the exit.
	///
	///   y  1   R  C  .  P  .  E      R Brain, C the "Computer" block, P pastry, E exit
	///   y  0   #  #  #  #  #  #
	///        x 0  1  2  3  4  5
	/// </summary>
	public static partial class Scenes
	{
		static partial void Register_Level_10()
		{
			TutorialDialogSource _start = Tutorials.Source("COMPUTERS", Tutorials.Computers());

			Level(10, b =>
			{
				b.Blocks(0, 5, 0, 0);
				b.Jelly<Jelly_Brain>("Brain", 0, 1);
				BlockComputer _computer = Tutorials.Computer(b, 1, 1);
				b.Pastry(3, 1);
				_computer.data.cameraTarget = new BlockComputer.CameraTarget { time = 1f, target = b.Exit(5, 1).transform };
				b.tutorials.levelStart = _start;

				b.Waypoint(new Vector3(-6f, 6f, -12f), new Vector3(2f, 0f, 0f));
				b.Waypoint(new Vector3(10f, 4f, -12f), new Vector3(2f, 0f, 0f));
			});
		}
	}
}
