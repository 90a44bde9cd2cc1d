using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// Level 7, "Bubble Trouble", in the z = 0 plane (x right, y up):
	///
	///   y  4   .  .  #  #  #  .  .      U Bubbles (selected), A Bianca; S spikes, W a saw,
	///   y  1   .  S  U  W  P  A  E      P pastry, E exit; a ceiling at y = 4 from over Bubbles
	///                                   to over the pastry
	///   y  0   #  #  #  #  #  #  #
	///        x 0  1  2  3  4  5  6
	/// </summary>
	public static partial class Scenes
	{
		static partial void Register_Level_7()
		{
			Level(7, b =>
			{
				b.Blocks(0, 6, 0, 0);
				b.Blocks(2, 4, 4, 4);

				b.Jelly<Jelly_Bubbles>("Bubbles", 2, 1);
				b.Jelly<Jelly_Bianca>("Bianca", 5, 1);
				LevelObjects.Spikes(b, 1, 1, 0);
				LevelObjects.Saw(b, 3, 1, 0);
				b.Pastry(4, 1);
				b.Exit(6, 1);

				b.Waypoint(new Vector3(-6f, 6f, -10f), new Vector3(3f, 0f, 0f));
				b.Waypoint(new Vector3(10f, 4f, -10f), new Vector3(3f, 0f, 0f));
			});
		}
	}
}
