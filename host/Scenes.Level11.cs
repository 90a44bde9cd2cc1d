using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// Level 11, "Gravity Well": a closed room in the z = 0 plane, parted by a pillar with the button
	/// U on top, under the ceiling. Bianca starts in a nook whose one way out is T. Rotating is off
	/// at the start, so she only walks the floor left of the pillar. Stepping on T opens the tutorial
	/// STEP (Bianca's double tap) at once, once, so it opens before she can reach U even where View
	/// turned rotating on. STEP does not pause: a move under way ends, so her special can close it.
	/// Closing it turns rotating on, and only a flip takes her to U (along the ceiling, or falling
	/// across the pillar's top). U opens ROTATE half a second later, once.
	///
	///   y  4   #  #  #  #  #  #  #  #  #      B Bianca, T tutorial trigger, U button,
	///   y  3   #  .  .  .  U  .  .  P  #      P pastry, E exit
	///   y  2   #  #  .  .  #  .  .  .  #
	///   y  1   #  B  T  .  #  .  .  E  #
	///   y  0   #  #  #  #  #  #  #  #  #
	///        x-1  0  1  2  3  4  5  6  7
	/// </summary>
	public static partial class Scenes
	{
		static partial void Register_Level_11()
		{
			Tutorial _bianca = Tutorials.Bianca();
			_bianca.pause = false;
			_bianca.inputForceOnClosed = new[] { new TutorialInputOverride { type = TutorialInputOverride.Type.Rotate, value = true } };
			TutorialDialogSource _step = Tutorials.Source("STEP", _bianca);
			TutorialDialogSource _button = Tutorials.Source("BUTTON", Tutorials.Rotate());

			Level(11, b =>
			{
				b.Blocks(-1, 7, 0, 0);
				b.Blocks(-1, 7, 4, 4);
				b.Blocks(-1, -1, 1, 3);
				b.Blocks(7, 7, 1, 3);

				b.Blocks(0, 0, 2, 2);
				b.Jelly<Jelly_Bianca>("Bianca", 0, 1);
				Tutorials.Trigger(b, 1, 1, _step, 1, 0f);
				b.Blocks(3, 3, 1, 2);
				Tutorials.Button(b, 3, 3, _button, 1, 0.5f);
				b.Pastry(6, 3);
				b.Exit(6, 1);
				b.game.inputAllowRotateStart = false;

				b.Waypoint(new Vector3(-6f, 8f, -12f), new Vector3(3f, 2f, 0f));
				b.Waypoint(new Vector3(12f, 6f, -12f), new Vector3(3f, 2f, 0f));
			});
		}
	}
}
