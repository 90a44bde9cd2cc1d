using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// Level 12, the last of the list, in the z = 0 plane (x right, y up): Bianca (selected) and
	/// Bloat walk right over a pastry to the exit.
	///
	///   y  1   A  L  .  P  .  E      A Bianca, L Bloat, P pastry, E exit
	///   y  0   #  #  #  #  #  #
	///        x 0  1  2  3  4  5
	/// </summary>
	public static partial class Scenes
	{
		static partial void Register_Level_12()
		{
			Level(12, b =>
			{
				b.Blocks(0, 5, 0, 0);

				b.Jelly<Jelly_Bianca>("Bianca", 0, 1);
				b.Jelly<Jelly_Bloat>("Bloat", 1, 1);
				b.Pastry(3, 1);
				b.Exit(5, 1);

				b.Waypoint(new Vector3(-6f, 6f, -10f), new Vector3(2.5f, 0f, 0f));
				b.Waypoint(new Vector3(8f, 4f, -10f), new Vector3(2.5f, 0f, 0f));
			});
		}
	}
}
