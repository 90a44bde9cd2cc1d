using BrivoMex.Data;
using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// Level 4, pickups and a filter, in the z = 0 plane (x right, y up) and one cell in front:
	///
	///   y  3   P  .  .  .  .  .               B Bianca, F food (PlanetaryPretzel at x = 1,
	///   y  1   E  F  B  P  P  F               TemporalTimeTart at x = 5), P pastry (the one
	///   y  0   #  #  #  #  #  #               at y = 3 out of reach), E exit
	///        x 0  1  2  3  4  5
	///
	/// At z = -1 the filter is the floor cell (2, 0), cycling Brawn then Bianca (one second
	/// each), with its disco ball at (2, 4) above it.
	/// </summary>
	public static partial class Scenes
	{
		static partial void Register_Level_4()
		{
			Level(4, b =>
			{
				b.Blocks(0, 5, 0, 0);
				b.Jelly<Jelly_Bianca>("Bianca", 2, 1);
				b.Exit(0, 1);
				b.Food(DataFood.Type.PlanetaryPretzel, 1, 1);
				b.Pastry(3, 1);
				b.Pastry(4, 1);
				b.Food(DataFood.Type.TemporalTimeTart, 5, 1);
				b.Pastry(0, 3);

				DiscoBall _ball = LevelObjects.DiscoBall(b, 2, 4, -1);
				LevelObjects.Filter(b, 2, 0, -1, _ball,
					new FilterState { type = Jelly.Type.Brawn, interval = 1f }, new FilterState { type = Jelly.Type.Bianca, interval = 1f });

				b.Waypoint(new Vector3(-6f, 6f, -12f), new Vector3(2f, 0f, 0f));
				b.Waypoint(new Vector3(10f, 4f, -12f), new Vector3(2f, 0f, 0f));
			});
		}
	}
}
