using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using CymeLio;
using CymeLio.Dialogs;
using CymeLio.Scenes;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace BrivoMex.Host
{
	/// <summary>
	/// The start: does Unity's part. It registers the scenes, loads Splash, then runs one command a line
	/// (from standard input, or from the file given as argument): frames at a fixed step, touches and keys
	/// sent as a device would, and a look at what is on screen. Tests drive it the same way through Start
	/// and Do.
	/// </summary>
	public static class Program
	{
		public const float STEP = 1f / 60f;
		/// <summary>Game time run after a tap, a gesture or a key, so what it opened has finished opening.</summary>
		public const float SETTLE = 0.25f;
		const int GESTURE_FRAMES = 10;
		const float FINGER_SPREAD = 150f;

		/// <summary>Later parts add what they show (e.g. a level's state) to the look.</summary>
		public static event Action<StringBuilder> looking;

		public static bool quit;

		public static int Main(string[] args)
		{
			TextReader _input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			Start();
			string _line;
			while (!quit && !Engine.quitRequested && (_line = _input.ReadLine()) != null)
			{
				Console.Write(Do(_line));
			}
			if (!quit) Console.Write(Do("quit"));
			return 0;
		}

		/// <summary>Registers the scenes, loads Splash and runs until the main menu is up.</summary>
		public static void Start()
		{
			quit = false;
			Scenes.Register();
			SceneManager.LoadScene("Splash");
			Engine.Run(0.5f, STEP);
		}

		/// <summary>Runs one command and returns what was printed meanwhile (log lines included).</summary>
		public static string Do(string commandLine)
		{
			TextWriter _console = Console.Out;
			StringWriter _printed = new StringWriter();
			Console.SetOut(_printed);
			try
			{
				Command(commandLine.Trim());
			}
			catch (Exception _e) when (_e is FormatException || _e is IndexOutOfRangeException || _e is OverflowException)
			{
				Console.WriteLine("bad argument: " + commandLine);
			}
			finally
			{
				Console.SetOut(_console);
			}
			return _printed.ToString();
		}

		static void Command(string line)
		{
			if (line.Length == 0 || line.StartsWith("#")) return;
			string[] _words = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string _rest = _words.Length > 1 ? _words[1].Trim() : string.Empty;
			string[] _args = _rest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

			switch (_words[0].ToLowerInvariant())
			{
				case "wait": Engine.Run(Number(_args[0]), STEP); break;
				case "tap": Tap(_rest); break;
				case "swipe": Swipe(new Vector2(Number(_args[0]), Number(_args[1]))); break;
				case "rotate": Rotate(Number(_args[0])); break;
				case "pinch": Pinch(Number(_args[0])); break;
				case "key": Key(_rest); break;
				case "look": Console.Write(Look()); break;
				case "quit":
					Engine.Quit();
					quit = true;
					break;
				default: Console.WriteLine("unknown command: " + _words[0] + " (wait S, tap NAME, swipe DX DY, rotate DEG, pinch D, key NAME, look, quit)"); break;
			}
		}

		static float Number(string text)
		{
			return float.Parse(text, CultureInfo.InvariantCulture);
		}

		//--------------------------------------
		// INPUT
		//--------------------------------------

		/// <summary>Touch down on one frame and up on the next at the object's screen point.</summary>
		static void Tap(string name)
		{
			GameObject _target = Find(name);
			if (_target == null)
			{
				Console.WriteLine("no active object named " + name);
				return;
			}
			Camera _camera = UnityHelper.FindCameraUpTree(_target);
			if (_camera == null) _camera = Camera.current;
			if (_camera == null)
			{
				Console.WriteLine("no camera shows " + name);
				return;
			}
			Vector3 _screen = _camera.WorldToScreenPoint(Center(_target));
			Vector2 _point = new Vector2(_screen.x, _screen.y);
			Frame(Finger(0, _point, Vector2.zero, TouchPhase.Began));
			Frame(Finger(0, _point, Vector2.zero, TouchPhase.Ended));
			Engine.Run(SETTLE, STEP);
		}

		/// <summary>
		/// The active object of that name; of several, the newest one with a collider (a dialog opened over
		/// another is newer), else the newest.
		/// </summary>
		static GameObject Find(string name)
		{
			GameObject _found = null;
			foreach (GameObject _go in Object.FindObjectsOfType<GameObject>())
			{
				if (_go.name == name && (_found == null || Touchable(_go) || !Touchable(_found))) _found = _go;
			}
			return _found;
		}

		static bool Touchable(GameObject go)
		{
			return go.GetComponent<Collider>() != null || go.GetComponent<Collider2D>() != null;
		}

		static Vector3 Center(GameObject go)
		{
			Collider _collider = go.GetComponent<Collider>();
			if (_collider != null) return _collider.bounds.center;
			Collider2D _collider2D = go.GetComponent<Collider2D>();
			return _collider2D != null ? _collider2D.bounds.center : go.transform.position;
		}

		/// <summary>One finger from the screen's centre, moved by (dx, dy) pixels over several frames.</summary>
		static void Swipe(Vector2 delta)
		{
			Vector2 _from = ScreenCenter();
			Vector2 _step = delta / GESTURE_FRAMES;
			Frame(Finger(0, _from, Vector2.zero, TouchPhase.Began));
			for (int _i = 1; _i <= GESTURE_FRAMES; _i++) Frame(Finger(0, _from + _step * _i, _step, TouchPhase.Moved));
			Frame(Finger(0, _from + delta, Vector2.zero, TouchPhase.Ended));
			Engine.Run(SETTLE, STEP);
		}

		/// <summary>Two fingers either side of the centre turning about it by degrees.</summary>
		static void Rotate(float degrees)
		{
			TwoFingers(_i => Quaternion.AngleAxis(degrees * _i / GESTURE_FRAMES, Vector3.forward) * new Vector3(FINGER_SPREAD, 0f, 0f));
		}

		/// <summary>Two fingers either side of the centre moving apart by pixels (together when negative).</summary>
		static void Pinch(float pixels)
		{
			TwoFingers(_i => new Vector3(FINGER_SPREAD + pixels * 0.5f * _i / GESTURE_FRAMES, 0f, 0f));
		}

		/// <summary>Fingers 0 and 1 at centre ± offset(i), for i from 0 (down) to GESTURE_FRAMES (up).</summary>
		static void TwoFingers(Func<int, Vector3> offset)
		{
			Vector2 _center = ScreenCenter();
			Vector2 _last = offset(0);
			for (int _i = 0; _i <= GESTURE_FRAMES + 1; _i++)
			{
				Vector2 _offset = offset(Mathf.Min(_i, GESTURE_FRAMES));
				TouchPhase _phase = _i == 0 ? TouchPhase.Began : (_i > GESTURE_FRAMES ? TouchPhase.Ended : TouchPhase.Moved);
				Frame(Finger(0, _center + _offset, _offset - _last, _phase), Finger(1, _center - _offset, _last - _offset, _phase));
				_last = _offset;
			}
			Engine.Run(SETTLE, STEP);
		}

		static Vector2 ScreenCenter()
		{
			return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		}

		static Touch Finger(int id, Vector2 position, Vector2 delta, TouchPhase phase)
		{
			return new Touch { fingerId = id, position = position, rawPosition = position, deltaPosition = delta, deltaTime = STEP, tapCount = 1, phase = phase };
		}

		static void Frame(params Touch[] touches)
		{
			Engine.SetTouches(touches);
			Engine.Step(STEP);
		}

		/// <summary>A KeyCode pressed for one frame and released the next.</summary>
		static void Key(string name)
		{
			KeyCode _key;
			if (!Enum.TryParse(name, true, out _key))
			{
				Console.WriteLine("unknown key: " + name);
				return;
			}
			Engine.KeyDown(_key);
			Engine.Step(STEP);
			Engine.KeyUp(_key);
			Engine.Step(STEP);
			Engine.Run(SETTLE, STEP);
		}

		//--------------------------------------
		// LOOK
		//--------------------------------------

		/// <summary>The loaded scene and its parts, the open dialogs, every active text and the active buttons.</summary>
		public static string Look()
		{
			StringBuilder _look = new StringBuilder();
			_look.Append("scene: ").Append(Application.loadedLevelName);
			if (Global.scene != null && Global.scene.parts.Length > 0)
			{
				List<string> _parts = new List<string>();
				foreach (ScenePartReference _part in Global.scene.parts) _parts.Add(_part.sceneName);
				_look.Append(" + ").Append(string.Join(", ", _parts));
			}
			_look.AppendLine();

			List<string> _dialogs = new List<string>();
			foreach (Dialog _dialog in Object.FindObjectsOfType<Dialog>()) _dialogs.Add(_dialog.uid);
			_look.Append("dialogs: ").AppendLine(_dialogs.Count > 0 ? string.Join(", ", _dialogs) : "none");

			_look.AppendLine("texts:");
			foreach (TextMeshPro _text in Object.FindObjectsOfType<TextMeshPro>())
			{
				_look.Append("  ").Append(_text.name).Append(": ").AppendLine((_text.text ?? string.Empty).Replace("\n", " / "));
			}

			List<string> _buttons = new List<string>();
			foreach (InputColliderTouchButton _button in Object.FindObjectsOfType<InputColliderTouchButton>()) _buttons.Add(_button.name);
			foreach (InputColliderTouchSlider _slider in Object.FindObjectsOfType<InputColliderTouchSlider>())
			{
				_buttons.Add(_slider.name + " (slider " + _slider.ratio.ToString("0.00", CultureInfo.InvariantCulture) + ")");
			}
			_look.Append("buttons: ").AppendLine(string.Join(", ", _buttons));

			if (looking != null) looking(_look);
			return _look.ToString();
		}
	}
}
