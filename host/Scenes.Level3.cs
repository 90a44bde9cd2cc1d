using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// Level 3, crates and traps, in the z = 0 plane (x right, y up) with one side lane at x = 3:
	///
	///   y  1   U  C  .  P  C  S  .  T  E        U Brute, C crate, P pastry, S spikes, T treasure,
	///   y  0   #  #  .  #  #  #  #  #  #        E exit; x = 2 is a pit one cell deep
	///   y -1         #
	///        x 0  1  2  3  4  5  6  7  8
	///
	/// At x = 3 a crate stands at z = 1 before a saw at z = 2 (both on floor). A second treasure
	/// stands beside the exit at (8, 1, -1), on floor x = 7..8 at z = -1 and -2, to be pushed in
	/// from (8, 1, -2); until then the exit asks for it.
	/// </summary>
	public static partial class Scenes
	{
		static partial void Register_Level_3()
		{
			Level(3, b =>
			{
				b.Blocks(0, 1, 0, 0);
				b.Block(2, -1);
				b.Blocks(3, 8, 0, 0);
				b.Jelly<Jelly_Brute>("Brute", 0, 1);
				b.Crate(1, 1);
				b.Pastry(3, 1);
				b.Crate(4, 1);
				LevelObjects.Spikes(b, 5, 1, 0);
				LevelObjects.Treasure(b, 7, 1, 0);
				b.Exit(8, 1);

				b.Blocks(3, 3, 0, 0, 1);
				b.Blocks(3, 3, 0, 0, 2);
				b.Crate(3, 1, 1);
				LevelObjects.Saw(b, 3, 1, 2);

				b.Blocks(7, 8, 0, 0, -1);
				b.Blocks(7, 8, 0, 0, -2);
				LevelObjects.Treasure(b, 8, 1, -1);

				b.Waypoint(new Vector3(-6f, 6f, -12f), new Vector3(4f, 0f, 0f));
				b.Waypoint(new Vector3(14f, 4f, -12f), new Vector3(4f, 0f, 0f));
			});
		}
	}
}
