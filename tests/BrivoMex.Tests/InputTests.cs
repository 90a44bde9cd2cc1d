/*
 * Drives the touch input system with synthetic touches and key presses, and checks buttons,
 * blockers, gestures, draggers, the elastic control and cursors. Frame hands a set of touches to
 * the engine and steps one 1/60 s frame, during which Global's OnGUI runs InputManager.Process, so
 * each touch phase needs a Frame call of its own. After building its cameras and colliders, each
 * test steps one frame before its first touch so they are in place when input starts. Gestures are
 * added through Gesture so Dispose can take them back out of InputManager's static lists.
 */
using System.Collections.Generic;
using System.Reflection;
using CymeLio;
using CymeLio.Input;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	public class InputTests : EngineTest
	{
		/// <summary>
		/// Every gesture added through Gesture, kept so Dispose can remove them from InputManager's
		/// static list.
		/// </summary>
		readonly List<InputGuesture> gestures = new List<InputGuesture>();

		/// <summary>Global runs InputManager.Process from its OnGUI, as in the game.</summary>
		public InputTests()
		{
			GameObject _global = Engine.Prefab(new GameObject("Global"));
			_global.AddComponent<Global>();
			Engine.RegisterResource("Global", _global);
			Global.Init();
		}

		public override void Dispose()
		{
			// InputManager's lists are static: drop this test's gestures and its cursors for the next test.
			foreach (InputGuesture _g in gestures) InputManager.Guestures_Remove(_g);
			// Restores the static cursor flag and the finger count of 5, then runs Collider_Init
			// again, so the next test starts from those values.
			typeof(InputManager).GetField("useCursors", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			InputManager.fingersSupported = 5;
			InputManager.Collider_Init();
			base.Dispose();
		}

		/// <summary>An orthographic camera at the world origin: one world unit a pixel, the screen centre at (0, 0).</summary>
		static Camera Cam(float depth = 0f)
		{
			Camera _camera = new GameObject("Camera").AddComponent<Camera>();
			_camera.orthographic = true;
			// An orthographic size of 360 spans 720 world units in height, matching the 1280 x 720
			// screen that T assumes.
			_camera.orthographicSize = 360f;
			_camera.depth = depth;
			_camera.transform.position = new Vector3(0f, 0f, -10f);
			return _camera;
		}

		/// <summary>A 100 x 100 box collider with the component, under parent.</summary>
		static T Put<T>(Transform parent, float x, float y, float z) where T : Component
		{
			GameObject _go = new GameObject(typeof(T).Name);
			_go.transform.SetParent(parent, false);
			// Under a camera the local z is the distance in front of it, which the blocker tests
			// use to order colliders.
			_go.transform.localPosition = new Vector3(x, y, z);
			_go.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
			return _go.AddComponent<T>();
		}

		static List<string> Heard(InputColliderTouchButton button)
		{
			List<string> _heard = new List<string>();
			button.__pressed += _g => _heard.Add("pressed");
			button.__released += _g => _heard.Add("released");
			button.__canceled += _g => _heard.Add("canceled");
			return _heard;
		}

		/// <summary>A screen-wide dragger at a world point over its Content, clamped to x -300..0 and y 0.</summary>
		static InputColliderTouchDragger Dragger(Camera camera, Vector3 at)
		{
			GameObject _map = new GameObject("Map");
			_map.transform.position = at;
			// 1280 x 720 covers the whole screen, so every touch falls on the dragger.
			_map.AddComponent<BoxCollider>().size = new Vector3(1280f, 720f, 1f);
			GameObject _content = new GameObject("Content");
			_content.transform.SetParent(_map.transform, false);
			InputColliderTouchDragger _dragger = _map.AddComponent<InputColliderTouchDragger>();
			_dragger.target = _content;
			_dragger.camera = camera;
			_dragger.rangeX = new Range(-300f, 0f);
			_dragger.rangeY = new Range(0f, 0f);
			_dragger.clampX = _dragger.clampY = true;
			return _dragger;
		}

		/// <summary>A touch at a world point (x, y) of Cam.</summary>
		static Touch T(int finger, float x, float y, TouchPhase phase)
		{
			// Shifts world coordinates by half the 1280 x 720 screen, so world (0, 0) is screen
			// pixel (640, 360).
			return new Touch { fingerId = finger, position = new Vector2(x + 640f, y + 360f), phase = phase };
		}

		static void Frame(params Touch[] touches)
		{
			Engine.SetTouches(touches);
			Engine.Step(1f / 60f);
		}

		static void Tap(float x, float y)
		{
			Frame(T(0, x, y, TouchPhase.Began));
			Frame(T(0, x, y, TouchPhase.Ended));
		}

		/// <summary>
		/// Activates the gesture, registers it with InputManager and records it for Dispose.
		/// </summary>
		G Gesture<G>(G gesture) where G : InputGuesture
		{
			gesture.active = true;
			InputManager.Guestures_Add(gesture);
			gestures.Add(gesture);
			return gesture;
		}

		[Fact]
		public void KeyCallbacksFireOncePerPressAndReleaseUntilTheSceneFlushesThem()
		{
			List<string> _heard = new List<string>();
			InputManager.Keys_Add(KeyCode.Escape, () => _heard.Add("down"), () => _heard.Add("up"));

			// The press stays down across a stepped frame and a direct Process call, and the down
			// callback still fires only once.
			Engine.KeyDown(KeyCode.Escape);
			Engine.Step(1f / 60f);
			InputManager.Process();
			Engine.KeyUp(KeyCode.Escape);
			Engine.Run(0.05f);
			Assert.Equal(new[] { "down", "up" }, _heard);

			// OnSceneChange clears the key callbacks, so the next press adds nothing.
			Global.OnSceneChange();
			Engine.KeyDown(KeyCode.Escape);
			Engine.Step(1f / 60f);
			Assert.Equal(2, _heard.Count);
		}

		[Fact]
		public void ButtonIsPressedReleasedOrCanceledUnlessABlockerOrAFrontCameraTakesTheTouch()
		{
			Camera _back = Cam(0f), _front = Cam(1f);
			List<string> _heard = Heard(Put<InputColliderTouchButton>(_back.transform, 0f, 0f, 20f));
			Engine.Step(1f / 60f);

			// The 100-wide box spans -50..50, so a tap at x = 10 presses and releases, while
			// moving to x = 200 before lifting cancels instead.
			Tap(10f, 0f);
			Frame(T(0, 0f, 0f, TouchPhase.Began));
			Frame(T(0, 200f, 0f, TouchPhase.Moved));
			Frame(T(0, 200f, 0f, TouchPhase.Ended));
			Assert.Equal(new[] { "pressed", "released", "pressed", "canceled" }, _heard);

			// A blocker under the front camera (depth 1) takes the touch even though it sits
			// farther out, at z = 50, than the button at z = 20.
			InputColliderBlocker _far = Put<InputColliderBlocker>(_front.transform, 0f, 0f, 50f);
			Engine.Step(1f / 60f);
			Tap(0f, 0f);
			Assert.Equal(4, _heard.Count);

			Object.Destroy(_far.gameObject);
			Engine.Step(1f / 60f);
			Tap(0f, 0f);
			Assert.Equal(6, _heard.Count);

			// Under the button's own camera, a blocker at z = 10, nearer than the button at 20,
			// also stops the tap.
			Put<InputColliderBlocker>(_back.transform, 0f, 0f, 10f);
			Engine.Step(1f / 60f);
			Tap(0f, 0f);
			Assert.Equal(6, _heard.Count);
		}

		[Fact]
		public void HeldColliderIgnoresOtherFingersAndEachFingerReleasesItsOwn()
		{
			Camera _camera = Cam();
			List<string> _a = Heard(Put<InputColliderTouchButton>(_camera.transform, 0f, 0f, 10f));
			List<string> _b = Heard(Put<InputColliderTouchButton>(_camera.transform, 300f, 0f, 10f));
			Engine.Step(1f / 60f);

			Frame(T(0, 0f, 0f, TouchPhase.Began));
			// Finger 1 lands on the button finger 0 already holds, so it gets nothing, and its
			// release does not release A.
			Frame(T(0, 0f, 0f, TouchPhase.Stationary), T(1, 10f, 0f, TouchPhase.Began));
			Frame(T(0, 0f, 0f, TouchPhase.Stationary), T(1, 10f, 0f, TouchPhase.Ended));
			Assert.Equal(new[] { "pressed" }, _a);

			// Finger 1 presses B at x = 300 while A is held; each button is released only by the
			// finger that pressed it.
			Frame(T(0, 0f, 0f, TouchPhase.Stationary), T(1, 300f, 0f, TouchPhase.Began));
			Frame(T(0, 0f, 0f, TouchPhase.Ended), T(1, 300f, 0f, TouchPhase.Stationary));
			Frame(T(1, 300f, 0f, TouchPhase.Ended));
			Assert.Equal(new[] { "pressed", "released" }, _a);
			Assert.Equal(new[] { "pressed", "released" }, _b);
		}

		[Fact]
		public void TwoFingersRotateOrPinchAndOneFingerDrags()
		{
			// (±_c, ±_s) is the ±200 pair turned 10 degrees about the origin, keeping the 400
			// spacing so only the angle changes.
			float _c = 200f * Mathf.Cos(10f * Mathf.Deg2Rad), _s = 200f * Mathf.Sin(10f * Mathf.Deg2Rad);
			InputGuestureRotate _rotate = Gesture(new InputGuestureRotate(new[] { 0, 1 }, 0.3f));
			Frame(T(0, -200f, 0f, TouchPhase.Began), T(1, 200f, 0f, TouchPhase.Began));
			Frame(T(0, -_c, -_s, TouchPhase.Moved), T(1, _c, _s, TouchPhase.Moved));
			Assert.Equal(10f, _rotate.angleDelta, 2);
			Frame(T(0, -_c, -_s, TouchPhase.Ended), T(1, _c, _s, TouchPhase.Ended));
			Assert.Equal(InputGuesture.State.Idle, _rotate.state);
			InputManager.Guestures_Remove(_rotate);

			InputGuesturePinch _pinch = Gesture(new InputGuesturePinch(new[] { 0, 1 }));
			Frame(T(0, -200f, 0f, TouchPhase.Began), T(1, 200f, 0f, TouchPhase.Began));
			Frame(T(0, -250f, 0f, TouchPhase.Moved), T(1, 250f, 0f, TouchPhase.Moved));
			// Each finger moves 50 outward, widening the spacing from 400 to 500, and the pinch
			// reports a delta of 50.
			Assert.Equal(50f, _pinch.delta, 3);
			Frame(T(0, -250f, 0f, TouchPhase.Ended), T(1, 250f, 0f, TouchPhase.Ended));
			InputManager.Guestures_Remove(_pinch);

			InputGuestureDrag _drag = Gesture(new InputGuestureDrag(new[] { 0 }, new Rect(0f, 0f, 1280f, 720f)));
			Frame(T(0, 0f, 0f, TouchPhase.Began));
			Frame(T(0, 30f, -20f, TouchPhase.Moved));
			// At one world unit per pixel, the drag delta equals the finger's move in world units.
			Assert.Equal(new Vector3(30f, -20f, 0f), _drag.delta);
			Frame(T(0, 30f, -20f, TouchPhase.Ended));
			InputManager.Guestures_Remove(_drag);

			InputGuestureRotatePinch _both = Gesture(new InputGuestureRotatePinch(new[] { 0, 1 }, InputGuestureRotatePinch.Mode.Pinching));
			Frame(T(0, -200f, 0f, TouchPhase.Began), T(1, 200f, 0f, TouchPhase.Began));
			Frame(T(0, -_c, -_s, TouchPhase.Moved), T(1, _c, _s, TouchPhase.Moved));
			// Begun in Pinching mode, a pure 10 degree turn switches the mode to Rotating; after
			// fresh touches, spreading from 400 to 800 apart switches it back.
			Assert.Equal(InputGuestureRotatePinch.Mode.Rotating, _both.mode);
			Assert.Equal(InputGuesture.State.Started, _both.state);
			Frame(T(0, -_c, -_s, TouchPhase.Ended), T(1, _c, _s, TouchPhase.Ended));
			Frame(T(0, -200f, 0f, TouchPhase.Began), T(1, 200f, 0f, TouchPhase.Began));
			Frame(T(0, -400f, 0f, TouchPhase.Moved), T(1, 400f, 0f, TouchPhase.Moved));
			Assert.Equal(InputGuestureRotatePinch.Mode.Pinching, _both.mode);
			Assert.Equal(InputGuesture.State.Started, _both.state);
		}

		[Fact]
		public void DraggerMovesItsTargetWithinRangePassesTapsThroughAndFocusesOrAnimates()
		{
			Camera _camera = Cam();
			InputColliderTouchDragger _dragger = null;
			GameObject _content = null;
			List<string> _heard = null;
			Engine.Build(() =>
			{
				_dragger = Dragger(_camera, Vector3.zero);
				// Centring the box at z = -5 puts the dragger's collider nearer the camera than
				// the button at z = 0, yet the tap below still reaches the button.
				_dragger.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, -5f);
				_content = _dragger.target;
				InputColliderTouchButton _button = Put<InputColliderTouchButton>(_content.transform, 0f, 0f, 0f);
				_button.localCamera = _camera;
				_heard = Heard(_button);
			});
			Engine.Step(1f / 60f);

			Tap(0f, 0f);
			Assert.Equal(new[] { "pressed", "released" }, _heard);

			Frame(T(0, 0f, 0f, TouchPhase.Began));
			// The 50 upward move is held to the zero y range; the later drag to -500 ends at -300,
			// the x range's low end, and cancels the button's press.
			Frame(T(0, -100f, 50f, TouchPhase.Moved));
			Assert.Equal(new Vector3(-100f, 0f, 0f), _content.transform.localPosition);
			Frame(T(0, -500f, 0f, TouchPhase.Moved));
			Frame(T(0, -500f, 0f, TouchPhase.Ended));
			Engine.Step(1f / 60f);
			Assert.Equal(new Vector3(-300f, 0f, 0f), _content.transform.localPosition);
			Assert.Equal(new[] { "pressed", "released", "pressed", "canceled" }, _heard);

			// Focusing world x = 50 moves the content to -50.
			_dragger.Focus(new Vector3(50f, 0f, 0f), Vector3.zero);
			Assert.Equal(new Vector3(-50f, 0f, 0f), _content.transform.localPosition);

			bool _done = false;
			// Halfway through the 0.5 s animation the content lies strictly between its start and
			// its target; after 0.55 s in all it ends at -200 with the callback run.
			_dragger.Animate(new Vector3(200f, 0f, 0f), 0.5f, TweenHelper.EaseType.CubicInOut, false, _d => _done = true);
			Engine.Run(0.25f);
			Assert.InRange(_content.transform.localPosition.x, -199f, -51f);
			Engine.Run(0.3f);
			Assert.True(_done);
			Assert.Equal(new Vector3(-200f, 0f, 0f), _content.transform.localPosition);

			_dragger.clampX = false;
			_dragger.wrapX = true;
			_dragger.rangeX = new Range(0f, 300f);
			// With wrapping on, a -100 drag from 0 gives -100, which wraps by the range's 300
			// length to 200.
			_dragger.ResetTarget();
			Frame(T(0, 0f, 0f, TouchPhase.Began));
			Frame(T(0, -100f, 0f, TouchPhase.Moved));
			Assert.Equal(200f, _content.transform.localPosition.x, 3);

			// A range that ends at 0, as the map's does: -350 wraps to -50.
			Frame(T(0, -100f, 0f, TouchPhase.Ended));
			Engine.Step(1f / 60f);
			_dragger.rangeX = new Range(-300f, 0f);
			_dragger.ResetTarget();
			Frame(T(0, 0f, 0f, TouchPhase.Began));
			Frame(T(0, -350f, 0f, TouchPhase.Moved));
			Assert.Equal(-50f, _content.transform.localPosition.x, 3);
		}

		[Fact]
		public void DraggerUnderAMovedParentFocusesWithinRangeAndSlidesOnlyFromTheDrag()
		{
			Camera _camera = Cam();
			InputColliderTouchDragger _dragger = null;
			GameObject _content = null;
			Engine.Build(() =>
			{
				_dragger = Dragger(_camera, new Vector3(100f, 0f, 0f));
				_dragger.slideX = true;
				_content = _dragger.target;
			});
			Engine.Step(1f / 60f);

			// The dragger stands at world x = 100, so world x = 400 is local 300, and focusing it
			// puts the content at -300, the low end of its range.
			_dragger.Focus(new Vector3(400f, 0f, 0f), Vector3.zero);
			Assert.Equal(new Vector3(-300f, 0f, 0f), _content.transform.localPosition);

			// A finger held still after SetRatio leaves the target where it is.
			_dragger.SetRatio(0.5f, 0f);
			Frame(T(0, 0f, 0f, TouchPhase.Began));
			Frame(T(0, 0f, 0f, TouchPhase.Stationary));
			Frame(T(0, 0f, 0f, TouchPhase.Ended));
			// SetRatio 0.5 puts the content halfway along -300..0, at -150, and a second of slide
			// time leaves it there because the finger never moved.
			Engine.Run(1f);
			Assert.Equal(-150f, _content.transform.localPosition.x, 3);
		}

		[Fact]
		public void ElasticFollowsTheFingerInsideItsAreaAndSpringsBack()
		{
			Camera _camera = Cam();
			InputColliderTouchElastic _elastic = null;
			Engine.Build(() =>
			{
				GameObject _area = new GameObject("Area");
				_area.layer = 11;
				// The area is 400 wide around the origin, so it reaches x = 200.
				_area.AddComponent<BoxCollider2D>().size = new Vector2(400f, 400f);
				_elastic = Put<InputColliderTouchElastic>(new GameObject("Holder").transform, 0f, 0f, 0f);
				_elastic.area = _area.GetComponent<BoxCollider2D>();
				_elastic.camera = _camera;
				_elastic.multi = 20f;
				_elastic.friction = 5f;
			});
			Engine.Step(1f / 60f);

			Frame(T(0, 10f, 0f, TouchPhase.Began));
			// The control follows the finger's offset from where it began: 10 to 110 is 100, so it
			// stands at (100, 50).
			Frame(T(0, 110f, 50f, TouchPhase.Moved));
			Assert.True(Vector3.Distance(new Vector3(100f, 50f, 0f), _elastic.transform.position) < 0.01f);
			// A finger at 510 would put the control at 500, past the area's edge, so it stops just
			// short of 200.
			Frame(T(0, 510f, 0f, TouchPhase.Moved));
			Assert.InRange(_elastic.transform.position.x, 195f, 199.9f);
			Frame(T(0, 110f, 50f, TouchPhase.Moved));
			Frame(T(0, 110f, 50f, TouchPhase.Ended));
			// Released at 100, it springs back toward the origin, partway after 0.1 s and at zero
			// after three more seconds.
			Engine.Run(0.1f);
			Assert.InRange(_elastic.transform.position.x, 1f, 99f);
			Engine.Run(3f);
			Assert.Equal(Vector3.zero, _elastic.transform.position);
		}

		[Fact]
		public void CursorManagerMakesCollidersFollowItsCursorsInsteadOfFingers()
		{
			Camera _camera = Cam();
			List<string> _under = Heard(Put<InputColliderTouchButton>(_camera.transform, 0f, 0f, 10f));
			List<string> _pointed = Heard(Put<InputColliderTouchButton>(_camera.transform, 0f, 100f, 10f));
			// Six cursors, more than the five fingers mapped before them; only the first is active.
			InputCursor[] _cursors = new InputCursor[6];
			// Each cursor points 100 units above its finger, so a tap at (0, 0) reaches the button
			// at y = 100 and not the one under it.
			for (int _i = 0; _i < _cursors.Length; _i++) _cursors[_i] = new InputCursor { isActive = _i == 0, offset = new Vector3(0f, 100f, 0f) };
			Engine.Build(() => _camera.gameObject.AddComponent<InputCursorManager>().cursors = _cursors);
			Engine.Step(1f / 60f);

			Tap(0f, 0f);
			Assert.Empty(_under);
			Assert.Equal(new[] { "pressed", "released" }, _pointed);

			// The mouse, with no finger on the screen, presses through the cursor too.
			Engine.KeyDown(KeyCode.Mouse0);
			Engine.Step(1f / 60f);
			Engine.KeyUp(KeyCode.Mouse0);
			Engine.Step(1f / 60f);
			Assert.Equal(new[] { "pressed", "released", "pressed", "released" }, _pointed);

			// More fingers at once than cursors.
			Touch[] _fingers = new Touch[7];
			// Seven fingers against six cursors must pass without raising an exception.
			for (int _i = 0; _i < _fingers.Length; _i++) _fingers[_i] = T(_i, 300f, 300f, TouchPhase.Began);
			Frame(_fingers);
			Assert.Empty(Engine.exceptions);
		}
	}
}
