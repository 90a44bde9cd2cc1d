/*
 * Tests DialogManager against a scene with an orthographic camera, a Dialogs object under it
 * holding a full-screen blocker collider, and dialog prefabs built in code. Dialogs open by uid or
 * by prefab, report opened and closed when their in and out tweens or animation clips end, and are
 * destroyed after closing; while one is open the blocker catches taps meant for colliders behind
 * it. A pausing dialog sets Time.timeScale to 0 until the last dialog closes, and stacking plays
 * Deactivate and Activate tweens on the dialog underneath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CymeLio;
using CymeLio.Dialogs;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	public class DialogTests : EngineTest
	{
		readonly Camera camera;

		/// <summary>Global (input, waits, manual clip steps) and an orthographic camera centred on the world origin.</summary>
		public DialogTests()
		{
			GameObject _global = Engine.Prefab(new GameObject("Global"));
			_global.AddComponent<Global>();
			Engine.RegisterResource("Global", _global);
			Global.Init();
			camera = new GameObject("Camera").AddComponent<Camera>();
			camera.orthographic = true;
			// A half-height of 360 world units; Tap's offsets of 640 and 360 put world (0, 0) at
			// the screen centre, which holds for a 1280 by 720 screen.
			camera.orthographicSize = 360f;
			camera.transform.position = new Vector3(0f, 0f, -10f);
		}

		static GameObject DialogPrefab<T>(string name, string uid, params string[] tweens) where T : Dialog
		{
			// Each named child gets a 0.25 s Tweener, and the tests find these by name ("In",
			// "Out", "Activate", "Deactivate").
			GameObject _prefab = Engine.Prefab(new GameObject(name));
			_prefab.AddComponent<T>().uid = uid;
			foreach (string _name in tweens)
			{
				GameObject _tween = new GameObject(_name);
				_tween.transform.SetParent(_prefab.transform, false);
				_tween.AddComponent<Tweener>().time = 0.25f;
			}
			return _prefab;
		}

		static AnimationClip Clip(string name, string endEvent)
		{
			// A 0.25 s clip whose only event, at its end, calls the named method, here
			// Event_Opened or Event_Closed.
			AnimationClip _clip = new AnimationClip { name = name, length = 0.25f };
			_clip.AddEvent(new AnimationEvent { time = 0.25f, functionName = endEvent });
			return _clip;
		}

		/// <summary>A manager under the camera with a full-screen blocker, as the game's dialog scenes hold it.</summary>
		DialogManager Manager(Action<DialogManager> setup, params GameObject[] prefabs)
		{
			DialogManager _manager = null;
			Engine.Build(() =>
			{
				GameObject _go = new GameObject("Dialogs");
				_go.transform.SetParent(camera.transform, false);
				// With the camera at z -10, a local z of 10 puts the dialogs at world z 0, in
				// front of the test button at z 20.
				_go.transform.localPosition = new Vector3(0f, 0f, 10f);
				GameObject _blocker = new GameObject("Blocker");
				_blocker.transform.SetParent(_go.transform, false);
				// 2000 by 2000 covers the whole 1280 by 720 view, so any tap hits it while it is
				// active.
				_blocker.AddComponent<BoxCollider>().size = new Vector3(2000f, 2000f, 1f);
				_manager = _go.AddComponent<DialogManager>();
				_manager.dialogs = prefabs.Select(_p => _p.GetComponent<Dialog>()).ToArray();
				_manager.camera = camera;
				_manager.blocker = _blocker.AddComponent<DialogBlocker>();
				// Runs after the defaults are set, so a test can override fields such as the event
				// names.
				if (setup != null) setup(_manager);
			});
			return _manager;
		}

		static void Tap(float x, float y)
		{
			// A full tap spans two frames: Began, one step, then Ended and another step.
			Engine.SetTouches(new Touch { position = new Vector2(x + 640f, y + 360f), phase = TouchPhase.Began });
			Engine.Step(1f / 60f);
			Engine.SetTouches(new Touch { position = new Vector2(x + 640f, y + 360f), phase = TouchPhase.Ended });
			Engine.Step(1f / 60f);
		}

		static List<string> Heard(Dialog dialog)
		{
			List<string> _heard = new List<string>();
			// Subscribed after Open returns; nothing is missed because opened only fires once the
			// 0.25 s tween or clip ends.
			dialog.__opened += () => _heard.Add("opened");
			dialog.__closed += () => _heard.Add("closed");
			return _heard;
		}

		[Fact]
		public void ManagerOpensByUidOrPrefabBlocksBehindPlaysInAndOutAndDestroysAfterClosing()
		{
			GameObject _menu = DialogPrefab<Dialog>("Menu", "MENU", "In", "Out");
			GameObject _clipped = DialogPrefab<Dialog>("Clipped", "CLIPPED");
			_clipped.GetComponent<Dialog>().ignoreTimeScale = true;
			Animation _animation = _clipped.AddComponent<Animation>();
			_animation.AddClip(Clip("In", "Event_Opened"), "In");
			_animation.AddClip(Clip("Out", "Event_Closed"), "Out");
			DialogManager _manager = Manager(null, _menu);
			int _behind = 0;
			GameObject _button = new GameObject("Button");
			_button.transform.position = new Vector3(300f, 0f, 20f);
			_button.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
			_button.AddComponent<InputColliderTouchButton>().__released += _g => _behind++;

			Dialog _dialog = _manager.Open("MENU");
			List<string> _heard = Heard(_dialog);
			Assert.True(_manager.blocker.gameObject.activeSelf);
			// 0.1 s is short of the 0.25 s "In" tween, so nothing is heard yet; 0.3 s in all is
			// past it.
			Engine.Run(0.1f);
			Assert.Empty(_heard);
			Engine.Run(0.2f);
			Assert.Equal(new[] { "opened" }, _heard);
			// The blocker lies in front of the button at (300, 0), so the tap is caught and
			// _behind stays 0.
			Tap(300f, 0f);
			Assert.Equal(0, _behind);

			_manager.Close(_dialog);
			Engine.Run(0.1f);
			Assert.Single(_heard);
			Engine.Run(0.2f);
			Assert.Equal(new[] { "opened", "closed" }, _heard);
			// Checked with == rather than Assert.Null, since a destroyed Unity object keeps its C#
			// reference and only the overloaded == reports it as null.
			Assert.True(_dialog == null);
			Assert.False(_manager.blocker.gameObject.activeSelf);
			Tap(300f, 0f);
			// With the blocker inactive after closing, the same tap now reaches the button.
			Assert.Equal(1, _behind);

			_dialog = _manager.Open(_clipped, false);
			_heard = Heard(_dialog);
			Engine.Run(0.3f);
			_manager.Close(_dialog);
			Engine.Run(0.3f);
			Assert.Equal(new[] { "opened", "closed" }, _heard);
			Assert.True(_dialog == null);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void AlertClosesFromItsButton()
		{
			GameObject _alert = DialogPrefab<DialogAlert>("Alert", "ALERT");
			GameObject _close = new GameObject("Close");
			_close.transform.SetParent(_alert.transform, false);
			_close.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
			_alert.GetComponent<DialogAlert>().buttonClose = _close;
			DialogManager _manager = Manager(null, _alert);

			Dialog _dialog = _manager.Open("ALERT");
			bool _closed = false;
			_dialog.__closed += () => _closed = true;
			Engine.Step(1f / 60f);
			// The close button sits at the dialog's centre, and with no tweens the alert closes
			// and is destroyed within the tap.
			Tap(0f, 0f);
			Assert.True(_closed);
			Assert.True(_dialog == null);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void StackedDialogsStepBackAndForwardAndKeepTheGamePausedUntilTheLastCloses()
		{
			GameObject _menu = DialogPrefab<Dialog>("Menu", "MENU", "In", "Out", "Activate", "Deactivate");
			GameObject _note = DialogPrefab<Dialog>("Note", "NOTE");
			_note.GetComponent<Dialog>().pause = false;
			_note.AddComponent<Animation>();
			// OPEN and CLOSE become event names, so EventManager.Call with "NOTE" opens or closes
			// that dialog by uid.
			DialogManager _manager = Manager(_m => { _m.eventOpen = "OPEN"; _m.eventClose = "CLOSE"; }, _menu, _note);

			Dialog _first = _manager.Open("MENU");
			// A pausing dialog sets timeScale to 0 as soon as it opens.
			Assert.Equal(0f, Time.timeScale);
			Engine.Run(0.3f);
			EventManager.Call("OPEN", "NOTE");
			Dialog _second = _manager.GetComponentsInChildren<Dialog>().Last();
			Assert.NotSame(_first, _second);
			// Opening a dialog on top plays the Deactivate tween of the one below.
			Assert.True(TweenHelper.FindFromName(_first.gameObject, "Deactivate").playing);
			float _z = _second.transform.localPosition.z, _blocker = _manager.blocker.transform.localPosition.z;
			// The newest dialog is nearest the camera, and the blocker sits between it and the
			// first dialog, so only the top one takes taps.
			Assert.True(_z < _blocker && _blocker < _first.transform.localPosition.z);

			EventManager.Call("CLOSE", "NOTE");
			// The note's Animation has no clips, and a single step is enough for it to close and
			// be destroyed.
			Engine.Step(1f / 60f);
			Assert.True(_second == null);
			Assert.True(TweenHelper.FindFromName(_first.gameObject, "Activate").playing);
			// The menu is still open and pausing, so time stays stopped.
			Assert.Equal(0f, Time.timeScale);

			_manager.Close(_first);
			Engine.Run(0.3f);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(_manager.blocker.gameObject.activeSelf);
			// Once the last dialog has closed, time runs again and the blocker is hidden; an
			// unknown uid gives null.
			Assert.Null(_manager.Open("NONE"));
			Assert.Empty(Engine.exceptions);
		}
	}
}
