/*
 * Keeps one persistent game object that boots the event, input and OOP managers, drives per-frame
 * updates and offers a timed callback queue. Init, called by Unity through
 * RuntimeInitializeOnLoadMethod, instantiates the Global prefab from Resources when no instance
 * exists. Awake on that copy claims the static instance, initialises the managers, registers the
 * Log, Pause and Resume events and instantiates the startUp prefabs as children. Update fires
 * __update, advances OOPManager and runs due Wait callbacks, while OnSceneChange clears what is
 * scene-scoped.
 */
using UnityEngine;
using System.Collections.Generic;
using CymeLio.Scenes;
using CymeLio.Bundles;

namespace CymeLio
{
	public class Global : MonoBehaviour 
	{
		public const string RESOURCE_PREFAB = "Global";
		public const string NAME = "_global";

		public enum Scope
		{
			Global,
			Scene
		}

		// EVENTS
		public const string EVENT_LOG = "Log";
		public const string EVENT_WAIT = "Wait";
		public const string EVENT_PAUSE = "Pause";
		public const string EVENT_RESUME = "Resume";

		// statics
		public static Global instance;
		public static Scene scene;

		public GameObject[] startUp;
		public GlobalBuildSettings settings;

		private EventObject eventPause;
		private EventObject eventResume;

		public delegate void UpdateDelegate ();
		[HideInInspector] public event UpdateDelegate __update;

		private List<WaitItem> waiters = new List<WaitItem>();
		private List<WaitItem> _waiters = new List<WaitItem>();

		/// <summary>
		/// A pending callback: time is the absolute clock value after which it fires, on the
		/// unscaled or scaled clock per ignoreTimeScale; inactive items stay queued without firing.
		/// </summary>
		public class WaitItem
		{
			public float time;
			public System.Action action;
			public Scope scope;
			public bool active;
			public bool ignoreTimeScale;

			public WaitItem (float pTime, System.Action pAction, bool pIgnoreTimeScale = true)
			{
				time = pTime;
				action = pAction;
				ignoreTimeScale = pIgnoreTimeScale;
				// Every new item is scene-scoped, so OnSceneChange drops it unless a caller sets
				// scope to Global.
				scope = Scope.Scene;
				active = true;
			}
		}

		public void Awake () 
		{
			// exits immediately so duplicates dont persist
			if (instance != null)
			{
				Debug.Log("GLOBAL SUICIDE");
				// The duplicate goes before any manager is initialised, and its OnDestroy returns
				// early because instance is not itself.
				DestroyImmediate(gameObject);
				return;
			} 

			instance = this;
			DontDestroyOnLoad(gameObject);

			// managers
			EventManager.Init();
			InputManager.Init();
			OOPManager.Init();

			// globals
			Events_Set();

			StartUp();
		}

		public void Update ()
		{
			if (__update != null) __update();

			OOPManager.Update();
			Wait_Update();
		}

		public void OnGUI ()
		{
			InputManager.Process();
		}

		public void LateUpdate ()
		{

		}
			
		public void OnDestroy ()
		{
			// a duplicate that destroyed itself in Awake owns none of these
			if (instance != this) return;
			EventManager.Flush(EventManager.EventScope.Global);
			InputManager.Flush(InputManager.InputScope.Global);

			BundleManager.Flush();
		}

		public void OnApplicationPause (bool pPaused) 
		{
			if (pPaused) eventPause.Call();
			else if (!pPaused) eventResume.Call();
		}

		private void StartUp ()
		{
			// start up all sub-systems
			for (int _i=0; _i<startUp.Length; _i++) 
			{
				GameObject _obj = Instantiate(startUp[_i]);
				_obj.transform.parent = transform;
				// A prefab named Audio is instantiated as Audio(Clone), lowercased to audio(clone)
				// and renamed _audio.
				_obj.name = "_" + _obj.name.ToLower().Replace("(clone)", string.Empty);
			}
		}

		public WaitItem Wait (float pDelay, System.Action pEvent, bool pIgnoreTimeScale = true)
		{
			// Stores an absolute due time, e.g. a 2 s delay at unscaled time 10 fires on the first
			// frame whose unscaled time exceeds 12.
			WaitItem _item = new WaitItem((pIgnoreTimeScale ? Time.unscaledTime : Time.time) + pDelay, pEvent, pIgnoreTimeScale);
			waiters.Add(_item);

			return _item;
		}

		private void Wait_Update() 
		{
			// add any ready waiters to _waiters (scondary temporary list)
			for (int _i=0; _i<waiters.Count; _i++) 
			{
				if (waiters[_i].active)
				{
					// Due items move to _waiters and the index steps back so the element shifted
					// into slot _i is not skipped.
					if (waiters[_i].time < (waiters[_i].ignoreTimeScale ? Time.unscaledTime : Time.time))
					{
						_waiters.Add(waiters[_i]);
						waiters.RemoveAt(_i);
						_i--;
					}
				}
			}

			// run events one at a time to prevent an issues if waiters are clared out as part
			// of a waiters event (events are not permanently stored in waiters list)
			if (_waiters.Count > 0)
			{
				// Callbacks run only after the scan, so one that calls Wait or Wait_Remove changes
				// waiters, not this list; anything it queues is checked no earlier than the next
				// Update.
				for (int _i=0; _i<_waiters.Count; _i++)
				{
					_waiters[_i].action();
					_waiters[_i] = null;
				}

				_waiters.Clear();
			}
		}

		public void Wait_Remove (WaitItem pItem)
		{
			waiters.Remove(pItem);
			pItem = null;
		}

		private void Wait_Flush (Scope pScope)
		{
			waiters.RemoveAll((WaitItem oFind) => { return oFind.scope == pScope; } );
		}

		private void Events_Set ()
		{
			EventObject _event = EventManager.RegisterEvent(EVENT_LOG);
			_event.scope = EventManager.EventScope.Global;

			eventPause = EventManager.RegisterEvent(EVENT_PAUSE);
			eventPause.scope = EventManager.EventScope.Global;

			eventResume = EventManager.RegisterEvent(EVENT_RESUME);
			eventResume.scope = EventManager.EventScope.Global;

			EventManager.AddListener(EVENT_LOG, new EventManager.EventDelegate(Event_Log));
		}

		public void Events_Delayed (float pTime, string pEventName, object pParameter)
		{
			// The event is looked up by name only when the delay expires, so one missing at that
			// moment is skipped silently.
			OOPManager.Add(pTime, () => {
				EventObject _ev = EventManager.Get(pEventName);
				if (_ev != null) _ev.Call(pParameter);
			}, false);
		}

		public void Events_OOP (string pEventName, object pParameter)
		{
			if (pEventName.Length > 0)
			{
				// An empty name queues nothing; a missing event only logs a warning when the
				// queued call runs.
				OOPManager.Add(1, () => {
					EventObject _ev = EventManager.Get(pEventName);
					if (_ev != null) _ev.Call(pParameter);
					else Debug.LogWarning("OOPEvent : Event does not exist : " + pEventName);
				}, true);
			}
		}

		private void Event_Log (object pMessage)
		{
			// The parameter must be a string or null, or the cast fails.
			Debug.Log((string) pMessage);
		}

		// INITIALISE
		[RuntimeInitializeOnLoadMethod]
		public static void Init ()
		{
			if (instance == null) 
			{
				Debug.Log ("Global Initialised");

				// instantiate global
				GameObject _prefab = Resources.Load(RESOURCE_PREFAB) as GameObject;
				GameObject _ref = Instantiate(_prefab);
				_ref.name = NAME;
				DontDestroyOnLoad(_ref);
			}
		}

		// ON SCENE CHANGE
		public static void OnSceneChange ()
		{
			// scope: scene
			if (instance != null) instance.Wait_Flush(Scope.Scene);
			EventManager.Flush(EventManager.EventScope.Scene);
			InputManager.Flush(InputManager.InputScope.Scene);
			OOPManager.Flush();
			BundleManager.Flush(BundleManager.Scope.Scene);

			// manual cleanup
			Resources.UnloadUnusedAssets();
		}
	}
}
