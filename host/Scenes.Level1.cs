using BrivoMex.Data;
using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// Level 1, "First Wobble", in the z = 0 plane (x right, y up):
	///
	///   y  2   .  F  .  .  .  .  .  .  #      B Bianca (selected), U Brute (pushes), C crate
	///   y  1   B  #  E  U  P  C  .  .  #      E exit, P pastry, F food (ProtonPie)
	///   y  0   #  #  #  #  #  #  .  .  #      x = -1 is a pit down to y = -5 (pastry at its
	///   y -1                  .  .  P  #      bottom); x = 6..7 a lower floor at y = -2;
	///   y -2                  .  #  #  #      x = 8 a wall from y = -5 to 2
	///        x 0  1  2  3  4  5  6  7  8
	///
	/// Nothing lies left of x = -1 or in front of / behind z = 0, so those moves are refused and a
	/// flip sending a jelly that way kills it.
	/// </summary>
	public static partial class Scenes
	{
		static partial void Register_Level_1()
		{
			Level(1, b =>
			{
				b.Blocks(0, 5, 0, 0);
				b.Block(1, 1);
				b.Block(-1, -5);
				b.Blocks(6, 7, -2, -2);
				b.Blocks(8, 8, -5, 2);

				b.Jelly<Jelly_Bianca>("Bianca", 0, 1);
				b.Jelly<Jelly_Brute>("Brute", 3, 1);
				b.Crate(5, 1);
				b.Pastry(4, 1);
				b.Pastry(7, -1);
				b.Pastry(-1, -4);
				b.Food(DataFood.Type.ProtonPie, 1, 2);
				b.Exit(2, 1);

				b.Waypoint(new Vector3(-8f, 6f, -12f), new Vector3(3f, 0f, 0f));
				b.Waypoint(new Vector3(14f, 4f, -12f), new Vector3(3f, 0f, 0f));
			});
		}
	}
}
