using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// Level 11, "Gravity Well": a closed room in the z = 0 plane. Stepping on T opens the tutorial
	/// STEP (Bianca's double tap) two seconds later, once; pressing the button U, on a block, opens
	/// ROTATE half a second later, once. T and U share no row or column, so no single move, fall or
	/// flip reaches both.
	///
	///   y  4   #  #  #  #  #  #  #  #  #      B Bianca, T tutorial trigger, U button,
	///   y  3   #  .  .  .  .  .  .  P  #      P pastry, E exit
	///   y  2   #  .  .  .  U  .  .  .  #
	///   y  1   #  B  T  .  #  .  .  E  #
	///   y  0   #  #  #  #  #  #  #  #  #
	///        x-1  0  1  2  3  4  5  6  7
	/// </summary>
	public static partial class Scenes
	{
		static partial void Register_Level_11()
		{
			TutorialDialogSource _step = Tutorials.Source("STEP", Tutorials.Bianca());
			TutorialDialogSource _button = Tutorials.Source("BUTTON", Tutorials.Rotate());

			Level(11, b =>
			{
				b.Blocks(-1, 7, 0, 0);
				b.Blocks(-1, 7, 4, 4);
				b.Blocks(-1, -1, 1, 3);
				b.Blocks(7, 7, 1, 3);

				b.Jelly<Jelly_Bianca>("Bianca", 0, 1);
				Tutorials.Trigger(b, 1, 1, _step, 1, 2f);
				b.Block(3, 1);
				Tutorials.Button(b, 3, 2, _button, 1, 0.5f);
				b.Pastry(6, 3);
				b.Exit(6, 1);

				b.Waypoint(new Vector3(-6f, 8f, -12f), new Vector3(3f, 2f, 0f));
				b.Waypoint(new Vector3(12f, 6f, -12f), new Vector3(3f, 2f, 0f));
			});
		}
	}
}
