/*
 * Starts the framework's Global object, its event registry and multi-part scene loading through
 * the test engine, and checks what each keeps across scene changes. Each test first registers
 * prefabs and scene builders with the engine, because Load, Global.Init and the scene parts look
 * them up by name when they run. Global is reached through its static instance and events through
 * static EventManager calls, so this state is shared within a test and reset by the base class
 * between tests.
 */
using System.Collections.Generic;
using CymeLio;
using CymeLio.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace BrivoMex.Tests
{
	public class FrameworkStartTests : EngineTest
	{

		[Fact]
		public void GlobalStartsOnceFromResourcesAndSurvivesSceneLoads()
		{
			GameObject _prefab = Engine.Prefab(new GameObject("Global"));
			GameObject _audio = Engine.Prefab(new GameObject("Audio"));
			// The spawned Global is expected to hold each startUp prefab as a child whose name
			// gains a leading underscore, as "_audio" shows.
			_prefab.AddComponent<Global>().startUp = new[] { _audio };
			Engine.RegisterResource("Global", _prefab);
			Engine.RegisterScene("A", () => new GameObject("a"));
			Engine.RegisterScene("B", () => new GameObject("b"));

			Load("A");
			GameObject _global = GameObject.Find("_global");
			Assert.NotNull(_global);
			Assert.Same(Global.instance.gameObject, _global);
			Assert.NotNull(_global.transform.Find("_audio"));

			Load("B");
			Assert.Null(GameObject.Find("a"));
			Assert.NotNull(GameObject.Find("b"));
			Assert.Same(_global, GameObject.Find("_global"));

			// A second copy of the Global prefab is destroyed as soon as it is made, so the
			// instance from the first load stays the only one.
			GameObject _second = Object.Instantiate(_prefab);
			Assert.True(_second == null);
			Assert.Same(_global, Global.instance.gameObject);
			Assert.NotNull(EventManager.Get(Global.EVENT_PAUSE));
		}

		[Fact]
		public void WaitersFireOnUnscaledTimeAndSceneChangeDropsSceneWaiters()
		{
			GameObject _prefab = Engine.Prefab(new GameObject("Global"));
			_prefab.AddComponent<Global>();
			Engine.RegisterResource("Global", _prefab);
			Global.Init();

			int _fired = 0, _removed = 0, _scene = 0, _kept = 0;
			// Waiters count down even with timeScale at 0: 0.4 s leaves the 0.5 s waiter pending
			// and 0.6 s in all fires it once, while the removed 0.2 s waiter never fires.
			Time.timeScale = 0f;
			Global.instance.Wait(0.5f, () => _fired++);
			Global.WaitItem _item = Global.instance.Wait(0.2f, () => _removed++);
			Global.instance.Wait_Remove(_item);
			Engine.Run(0.4f);
			Assert.Equal(0, _fired);
			Engine.Run(0.2f);
			Assert.Equal(1, _fired);
			Assert.Equal(0, _removed);
			Time.timeScale = 1f;

			Global.instance.Wait(0.1f, () => _scene++);
			// Only a waiter set to Global scope outlives OnSceneChange; one left at its default
			// scope is dropped with the scene.
			Global.instance.Wait(0.1f, () => _kept++).scope = Global.Scope.Global;
			Global.OnSceneChange();
			Engine.Run(0.3f);
			Assert.Equal(0, _scene);
			Assert.Equal(1, _kept);

			List<object> _heard = new List<object>();
			EventManager.RegisterEvent("LATER").scope = EventManager.EventScope.Global;
			EventManager.AddListener("LATER", _d => _heard.Add(_d));
			// Neither call reaches the listener at once, so the list is still empty here; the OOP
			// call lands before the one delayed by 0.2 s.
			Global.instance.Events_Delayed(0.2f, "LATER", "delayed");
			Global.instance.Events_OOP("LATER", "oop");
			Assert.Empty(_heard);
			Engine.Run(0.5f);
			Assert.Equal(new object[] { "oop", "delayed" }, _heard);
		}

		[Fact]
		public void EventsReachListenersAddedBeforeOrAfterRegisteringUntilRemovedOrFlushed()
		{
			List<string> _heard = new List<string>();
			EventManager.EventDelegate _early = _d => _heard.Add("early " + _d);
			// Listening before the event is registered still works: the later RegisterEvent keeps
			// this listener, and registering again returns the same object.
			EventManager.AddListener("E", _early);
			EventObject _event = EventManager.RegisterEvent("E");
			Assert.Same(_event, EventManager.RegisterEvent("E"));
			EventManager.AddListener("E", _d => _heard.Add("late " + _d));

			_event.Call(1);
			Assert.Equal(new[] { "early 1", "late 1" }, _heard);

			EventManager.RemoveListener("E", _early);
			EventManager.Call("E", 2);
			Assert.Equal("late 2", _heard[2]);
			Assert.Equal(3, _heard.Count);

			EventManager.RegisterEvent("G").scope = EventManager.EventScope.Global;
			// Flush drops only events of the given scope: "E" was left at Scene scope and goes,
			// while "G" stays until the Global flush.
			EventManager.Flush(EventManager.EventScope.Scene);
			Assert.Null(EventManager.Get("E"));
			Assert.NotNull(EventManager.Get("G"));
			EventManager.Flush(EventManager.EventScope.Global);
			Assert.Null(EventManager.Get("G"));
		}

		class PlayScene : Scene
		{
			public override void Awake()
			{
				// The parts are assigned before base.Awake runs, so they are in place when the
				// base class does its own waking.
				parts = new[] { new ScenePartReference("Part_A", 0.2f, true), new ScenePartReference("Part_B", 0.8f, true) };
				base.Awake();
			}
		}

		[Fact]
		public void SceneLoadsItsPartsAdditivelyWithGrowingProgress()
		{
			Engine.RegisterScene("Main", () => new GameObject("main").AddComponent<PlayScene>());
			Engine.RegisterScene("Part_A", () => new GameObject("a"));
			Engine.RegisterScene("Part_B", () => new GameObject("b"));
			Engine.RegisterScene("Other", () => new GameObject("other"));
			List<float> _progress = new List<float>();
			bool _loaded = false;
			// Progress arrives as a boxed float on EVENT_LOADING; the loaded listener records
			// whether any progress came before it.
			EventManager.AddListener(Scene.EVENT_LOADING, _d => _progress.Add((float)_d));
			EventManager.AddListener(Scene.EVENT_LOADED, _d => _loaded = _progress.Count > 0);
			GameObject _kept = new GameObject("kept");
			Object.DontDestroyOnLoad(_kept);
			GameObject _lost = new GameObject("lost");

			// Half a second lets Main and both parts finish; progress must never fall and must end
			// at 1 to three places, and "lost", not kept across loads, goes with the old scene.
			Load("Main", 0.5f);
			Assert.True(_loaded);
			Assert.NotNull(GameObject.Find("a"));
			Assert.NotNull(GameObject.Find("b"));
			Assert.Equal("Main", Application.loadedLevelName);
			Assert.True(_progress.Count >= 3);
			for (int _i = 1; _i < _progress.Count; _i++) Assert.True(_progress[_i] >= _progress[_i - 1]);
			Assert.Equal(1f, _progress[_progress.Count - 1], 3);
			Assert.True(_lost == null);
			Assert.NotNull(Global.scene);

			// Loading a plain scene unloads Main with its additive parts, keeps the
			// DontDestroyOnLoad object and clears Global.scene.
			Load("Other");
			Assert.Null(GameObject.Find("a"));
			Assert.Null(GameObject.Find("main"));
			Assert.True(_kept != null);
			Assert.Null(Global.scene);
		}
	}
}
