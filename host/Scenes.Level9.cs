using CymeLio.Dialogs;
using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// Level 9, "Loop the Loop": a closed room in the z = 0 plane, so a flip only drops Bianca onto
	/// another wall. Rotating is off at the start; the level-start tutorial BIANCA (double tap)
	/// chains ROTATE, which forces rotating on when it closes.
	///
	///   y  4   #  #  #  #  #  #  #      B Bianca, E exit, P pastry
	///   y  3   #  .  .  .  .  .  #
	///   y  2   #  .  .  .  .  P  #
	///   y  1   #  B  .  .  .  E  #
	///   y  0   #  #  #  #  #  #  #
	///        x-1  0  1  2  3  4  5
	/// </summary>
	public static partial class Scenes
	{
		static partial void Register_Level_9()
		{
			Tutorial _rotate = Tutorials.Rotate();
			Tutorial _bianca = Tutorials.Bianca();
			_bianca.tutorialOnClosed = Tutorials.Source("ROTATE", _rotate);
			TutorialDialogSource _start = Tutorials.Source("BIANCA", _bianca);

			Level(9, b =>
			{
				b.Blocks(-1, 5, 0, 0);
				b.Blocks(-1, 5, 4, 4);
				b.Blocks(-1, -1, 1, 3);
				b.Blocks(5, 5, 1, 3);

				b.Jelly<Jelly_Bianca>("Bianca", 0, 1);
				b.Pastry(4, 2);
				b.Exit(4, 1);
				b.game.inputAllowRotateStart = false;
				b.tutorials.levelStart = _start;

				b.Waypoint(new Vector3(-6f, 8f, -12f), new Vector3(2f, 2f, 0f));
				b.Waypoint(new Vector3(10f, 6f, -12f), new Vector3(2f, 2f, 0f));
			});
		}

		/// <summary>
		/// The tutorial dialogs (opened by the level's TutorialManager on the play dialogs) and the
		/// level objects that open them. Blank art: the hand carries only the clip the code plays.
		/// </summary>
		static class Tutorials
		{
			public static TutorialDialogSource Source(string uid, Dialog dialog)
			{
				return new TutorialDialogSource { uid = uid, source = dialog };
			}

			/// <summary>Double tap the jelly: tapping reaches the level (no blocker) while the game waits.</summary>
			public static Tutorial Bianca()
			{
				Tutorial_Bianca _dialog = PlayDialog<Tutorial_Bianca>("TutorialBianca", "TutorialBianca");
				_dialog.background = Obj("Background", _dialog.transform, 0f, 0f, 0.2f);
				_dialog.hand = Hand(_dialog.transform);
				_dialog.blocker = false;
				_dialog.inputs = new TutorialInput { doubleTap = true };
				return _dialog;
			}

			/// <summary>Tap the computer: the camera must reach it, so the level runs on.</summary>
			public static Tutorial Computers()
			{
				Tutorial_Computers _dialog = PlayDialog<Tutorial_Computers>("TutorialComputers", "TutorialComputers");
				_dialog.background = Obj("Background", _dialog.transform, 0f, 0f, 0.2f);
				_dialog.hand = Hand(_dialog.transform);
				_dialog.blocker = false;
				_dialog.pause = false;
				_dialog.inputs = new TutorialInput { doubleTap = true };
				return _dialog;
			}

			/// <summary>Turn the world: the level runs on through the rotation, which stays allowed after.</summary>
			public static Tutorial Rotate()
			{
				Tutorial_Rotate _dialog = PlayDialog<Tutorial_Rotate>("TutorialRotate", "TutorialRotate");
				_dialog.background = Obj("Background", _dialog.transform, 0f, 0f, 0.2f);
				_dialog.hand = Hand(_dialog.transform);
				_dialog.pause = false;
				_dialog.inputs = new TutorialInput();
				_dialog.inputForceOnClosed = new[] { new TutorialInputOverride { type = TutorialInputOverride.Type.Rotate, value = true } };
				return _dialog;
			}

			/// <summary>The pointing hand, in front of the background: its default clip is what the code plays.</summary>
			static GameObject Hand(Transform dialog)
			{
				GameObject _hand = Obj("Hand", dialog, 0f, 0f, -0.2f);
				Animation _animation = _hand.AddComponent<Animation>();
				_animation.clip = AnimClip("Hand Tap", 1f);
				_animation.AddClip(_animation.clip, _animation.clip.name);
				return _hand;
			}

			/// <summary>The computer block: a Brain beside it links to it, and a tap on it runs her special.</summary>
			public static BlockComputer Computer(LevelBuilder b, int x, int y)
			{
				BlockComputer _computer = LevelActors.Computer(b, x, y, 0, null);
				_computer.activityAnimation.clip = AnimClip("Computer Activity", 1f);
				return _computer;
			}

			/// <summary>A cell that opens the tutorial showDelay seconds after a jelly enters it.</summary>
			public static TriggerTutorial Trigger(LevelBuilder b, int x, int y, TutorialDialogSource tutorial, int showCount, float showDelay)
			{
				TriggerTutorial _trigger = b.Cell("TriggerTutorial", x, y, 0).AddComponent<TriggerTutorial>();
				_trigger.tutorial = tutorial;
				_trigger.showCount = showCount;
				_trigger.showDelay = showDelay;
				return _trigger;
			}

			/// <summary>A floor button on a cell whose press runs a TriggerAction_Tutorial.</summary>
			public static TriggerAction_Tutorial Button(LevelBuilder b, int x, int y, TutorialDialogSource tutorial, int showCount, float showDelay)
			{
				TriggerButton _button = LevelObjects.Button(b, x, y, 0, null, new TriggerAction[0], 0.3f);
				TriggerAction_Tutorial _action = _button.gameObject.AddComponent<TriggerAction_Tutorial>();
				_action.tutorial = tutorial;
				_action.showCount = showCount;
				_action.showDelay = showDelay;
				_button.data.actionsEnter = new TriggerAction[] { _action };
				return _action;
			}
		}
	}
}
