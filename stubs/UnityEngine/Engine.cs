// Stand-in for the Unity player loop: object registry, component life cycle, the frame loop, scene loading.
// The host program and the tests drive it through the public members of this class (the only host-facing API).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly List<SceneManagement.AsyncLoad> sceneLoads = new List<SceneManagement.AsyncLoad>();
		static readonly List<Component> toWake = new List<Component>();
		static int building;
		static bool initialized;
		static float fixedAccumulator;
		internal static string currentScene = string.Empty;
		internal static string activeScene = string.Empty;

		/// <summary>Exceptions thrown by messages; Unity logs them and goes on, so does this loop.</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();
		public static bool quitRequested;

		// ---------------- host-facing ----------------

		/// <summary>Destroys every object and forgets scenes, resources, time and input (for tests).</summary>
		public static void Reset()
		{
			// an OnDestroy may make new objects: destroy until none is left
			// the scene goes first, while what it keeps (Global) still answers its OnDestroy
			foreach (GameObject _go in objects.ToArray()) if (!_go.destroyed && _go.transform._parent == null && !_go.persistent) DestroyNow(_go);
			while (objects.Count > 0)
				foreach (GameObject _go in objects.ToArray()) if (!_go.destroyed && _go.transform._parent == null) DestroyNow(_go);
			objects.Clear(); components.Clear(); destroyQueue.Clear(); scenes.Clear(); resources.Clear(); sceneLoads.Clear(); toWake.Clear();
			exceptions.Clear();
			building = 0; initialized = false; fixedAccumulator = 0f; quitRequested = false;
			currentScene = activeScene = string.Empty;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
		}

		public static void RegisterScene(string name, Action setup) { scenes[name] = setup; }
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

		/// <summary>Marks a GameObject as a prefab: kept out of every scene, never woken; Instantiate makes live copies.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.isPrefab = true;
			go.persistent = true;
			return go;
		}

		/// <summary>Runs a setup with Awake/OnEnable held back until it returns, as Unity loads a scene.</summary>
		public static void Build(Action setup)
		{
			building++;
			try { setup(); }
			finally { building--; }
			if (building == 0) WakePending();
		}

		public static void SetTouches(params Touch[] touches) { Input.pendingTouches = touches; }
		public static void KeyDown(KeyCode key) { Input.pendingDown.Add(key); }
		public static void KeyUp(KeyCode key) { Input.pendingUp.Add(key); }
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void ApplicationFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }
		public static void Quit() { Broadcast("OnApplicationQuit", null); PlayerPrefs.Save(); }

		public static void Run(float seconds, float step = 1f / 60f)
		{
			int _frames = Mathf.Max(1, Mathf.RoundToInt(seconds / step));
			for (int _i = 0; _i < _frames; _i++) Step(step);
		}

		/// <summary>One frame: Start, FixedUpdate steps, Update, LateUpdate, OnGUI, then destroys and scene loads.</summary>
		public static void Step(float dt)
		{
			Time.BeginFrame(dt);
			Input.BeginFrame();
			RunStarts();
			fixedAccumulator += dt * Time.timeScale;
			// This runs every whole fixed step the accumulator holds within this one frame, with
			// no cap, while Unity limits the fixed steps a long frame may run through
			// Time.maximumDeltaTime.
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixed = true;
				Call("FixedUpdate");
				Time.inFixed = false;
			}
			Call("Update");
			Call("LateUpdate");
			// OnGUI runs once per frame in this stub, while Unity calls it at least twice a frame,
			// for the layout and the repaint event, and again for each input event.
			Call("OnGUI");
			EndFrame();
		}

		// ---------------- registry ----------------

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<Object> LiveObjects(Type type)
		{
			if (typeof(GameObject).IsAssignableFrom(type))
			{
				foreach (GameObject _go in objects.ToArray()) if (!_go.destroyed && _go.activeInHierarchy) yield return _go;
				yield break;
			}
			foreach (Component _c in components.ToArray())
				if (!_c.destroyed && type.IsInstanceOfType(_c) && _c.gameObject.activeInHierarchy) yield return _c;
		}

		internal static T NewComponent<T>(GameObject go) where T : Component { return (T)NewComponent(go, typeof(T)); }

		internal static Component NewComponent(GameObject go, Type type)
		{
			Component _c = (Component)RuntimeHelpers.GetUninitializedObject(type);
			_c._gameObject = go;
			ConstructorInfo _ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (_ctor != null) _ctor.Invoke(_c, null);
			components.Add(_c);
			return _c;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent _r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(_r.m_Type0) == null) AddComponent(go, _r.m_Type0);
			Component _c = NewComponent(go, type);
			FillSerialized(_c, 0);
			go.components.Add(_c);
			if (go.activeInHierarchy)
			{
				if (building > 0) toWake.Add(_c);
				else Wake(_c);
			}
			return _c;
		}

		// ---------------- messages ----------------

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo _m)) return _m;
			for (Type _t = type; _t != null && _t != typeof(Component) && _t != typeof(Object); _t = _t.BaseType)
			{
				foreach (MethodInfo _mi in _t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (_mi.Name == name && _mi.GetParameters().Length <= 1 && !_mi.IsGenericMethodDefinition) { _m = _mi; break; }
				if (_m != null) break;
			}
			methods[(type, name)] = _m;
			return _m;
		}

		/// <summary>Calls a message on one component; exceptions are logged as Unity does.</summary>
		internal static bool Invoke(Component c, string name, object arg = null)
		{
			MethodInfo _m = Find(c.GetType(), name);
			if (_m == null) return false;
			try { _m.Invoke(c, _m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException _e) { Log(_e); }
			return true;
		}

		static void Log(TargetInvocationException e)
		{
			exceptions.Add(e.InnerException);
			Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
		}

		internal static bool SendMessage(GameObject go, string name, object arg)
		{
			bool _any = false;
			foreach (Component _c in go.components.ToArray())
				if (!_c.destroyed && Invoke(_c, name, arg)) _any = true;
			return _any;
		}

		static bool Runs(Component c)
		{
			return !c.destroyed && c.awoken && c._gameObject.activeInHierarchy && (!(c is Behaviour _b) || _b.m_Enabled);
		}

		static void Call(string name)
		{
			foreach (Component _c in components.ToArray())
			{
				if (Find(_c.GetType(), name) == null || !Runs(_c)) continue;
				if (name == "OnGUI" || _c.started) Invoke(_c, name);
			}
		}

		static void Broadcast(string name, object arg)
		{
			foreach (Component _c in components.ToArray()) if (Runs(_c)) Invoke(_c, name, arg);
		}

		static void RunStarts()
		{
			foreach (Component _c in components.ToArray())
				if (!_c.started && Runs(_c))
				{
					_c.started = true;
					Invoke(_c, "Start");
				}
		}

		// ---------------- waking and activity ----------------

		static void Wake(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken)
			{
				c.awoken = true;
				Invoke(c, "Awake");
			}
			if (!c.destroyed && !c.enabledCalled && c._gameObject.activeInHierarchy && (!(c is Behaviour _b) || _b.m_Enabled))
			{
				c.enabledCalled = true;
				Invoke(c, "OnEnable");
			}
		}

		static void WakePending()
		{
			while (toWake.Count > 0)
			{
				Component[] _list = toWake.ToArray();
				toWake.Clear();
				foreach (Component _c in _list) if (_c._gameObject.activeInHierarchy) Wake(_c);
			}
			if (!initialized && activeScene != string.Empty)
			{
				initialized = true;
				RuntimeInitialize();
			}
		}

		internal static List<GameObject> ActiveSubtree(GameObject go)
		{
			List<GameObject> _list = new List<GameObject>();
			Subtree(go, _list);
			return _list.Where(_g => _g.activeInHierarchy).ToList();
		}

		static void Subtree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform _c in go.transform.children) Subtree(_c.gameObject, list);
		}

		/// <summary>After SetActive or a new parent: OnEnable/Awake for what became active, OnDisable for what stopped.</summary>
		internal static void ActiveChanged(GameObject go, List<GameObject> before)
		{
			List<GameObject> _all = new List<GameObject>();
			Subtree(go, _all);
			foreach (GameObject _g in _all)
			{
				bool _was = before.Contains(_g), _is = _g.activeInHierarchy;
				if (_was == _is) continue;
				foreach (Component _c in _g.components.ToArray())
				{
					if (_is)
					{
						if (building > 0) toWake.Add(_c);
						else Wake(_c);
					}
					else if (_c.enabledCalled)
					{
						_c.enabledCalled = false;
						Invoke(_c, "OnDisable");
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.awoken || !b._gameObject.activeInHierarchy) return;
			if (b.m_Enabled) Wake(b);
			else if (b.enabledCalled)
			{
				b.enabledCalled = false;
				Invoke(b, "OnDisable");
			}
		}

		static void RuntimeInitialize()
		{
			// Every method with the attribute runs here, after the first scene's Awake and
			// OnEnable calls and whatever load type the attribute names, while Unity runs
			// BeforeSceneLoad methods ahead of those Awake calls.
			foreach (Type _t in typeof(Engine).Assembly.GetTypes())
				foreach (MethodInfo _m in _t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (_m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
					{
						try { _m.Invoke(null, null); }
						catch (TargetInvocationException _e) { Log(_e); }
					}
		}

		// ---------------- destruction ----------------

		internal static void QueueDestroy(Object o, float delay) { destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + delay)); }

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject _go)
			{
				foreach (Transform _child in _go.transform.children.ToArray()) DestroyNow(_child.gameObject);
				foreach (Component _c in _go.components.ToArray()) Dispose(_c);
				_go.destroyed = true;
				Transform _p = _go.transform._parent;
				if (_p != null) _p.children.Remove(_go.transform);
				objects.Remove(_go);
			}
			else if (o is Transform _t) DestroyNow(_t.gameObject);
			else if (o is Component _c)
			{
				Dispose(_c);
				_c._gameObject.components.Remove(_c);
			}
			else o.destroyed = true;
		}

		static void Dispose(Component c)
		{
			if (c.enabledCalled)
			{
				c.enabledCalled = false;
				Invoke(c, "OnDisable");
			}
			if (c.awoken) Invoke(c, "OnDestroy");
			c.destroyed = true;
			components.Remove(c);
		}

		static void EndFrame()
		{
			DestroyDue();
			foreach (SceneManagement.AsyncLoad _load in sceneLoads.ToArray())
			{
				if (--_load.framesLeft > 0)
				{
					_load.progress = Mathf.Min(0.9f, _load.progress + 0.45f);
					continue;
				}
				sceneLoads.Remove(_load);
				LoadNow(_load.sceneName, _load.mode);
				_load.progress = 1f;
				_load.isDone = true;
			}
			// what a loaded scene destroyed in its Awakes is gone before its first Start
			DestroyDue();
		}

		static void DestroyDue()
		{
			for (int _i = 0; _i < destroyQueue.Count; _i++)
			{
				if (destroyQueue[_i].Value > Time.time + 1e-6f) continue;
				Object _o = destroyQueue[_i].Key;
				destroyQueue.RemoveAt(_i--);
				DestroyNow(_o);
			}
		}

		// ---------------- scenes ----------------

		internal static SceneManagement.AsyncLoad QueueLoad(string name, SceneManagement.LoadSceneMode mode, int frames)
		{
			SceneManagement.AsyncLoad _load = new SceneManagement.AsyncLoad { sceneName = name, mode = mode, framesLeft = frames };
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				_load.isDone = true;
				return _load;
			}
			sceneLoads.Add(_load);
			return _load;
		}

		static void LoadNow(string name, SceneManagement.LoadSceneMode mode)
		{
			if (mode == SceneManagement.LoadSceneMode.Single)
			{
				foreach (GameObject _go in objects.ToArray())
					if (!_go.destroyed && _go.transform._parent == null && !_go.persistent) DestroyNow(_go);
				activeScene = name;
				Time.timeSinceLevelLoadStart = Time.time;
			}
			currentScene = name;
			try { Build(scenes[name]); }
			finally { currentScene = activeScene; }
		}

		// ---------------- serialization (Instantiate, loader defaults) ----------------

		static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (serialized.TryGetValue(type, out FieldInfo[] _f)) return _f;
			List<FieldInfo> _list = new List<FieldInfo>();
			for (Type _t = type; _t != null && _t != typeof(object); _t = _t.BaseType)
				foreach (FieldInfo _fi in _t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((_fi.IsPublic || _fi.IsDefined(typeof(SerializeField), false)) && !_fi.IsNotSerialized && !_fi.IsInitOnly && Serializable(_fi.FieldType))
						_list.Add(_fi);
			return serialized[type] = _list.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Arrays of arrays or of lists pass this check in this stub, while Unity's serializer
			// does not serialize nested containers.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			// Lists of lists or of arrays pass this check in this stub, while Unity's serializer
			// does not serialize nested containers.
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object NewInstance(Type t)
		{
			object _o = RuntimeHelpers.GetUninitializedObject(t);
			ConstructorInfo _ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (_ctor != null) _ctor.Invoke(_o, null);
			return _o;
		}

		/// <summary>Unity's loader leaves no serializable field null: strings, arrays, lists and [Serializable] classes get a value.</summary>
		internal static void FillSerialized(object o, int depth)
		{
			// Filling stops at a shallower nesting than Unity, whose serializer goes down to a
			// depth of 10 before it stops.
			if (depth > 7) return;
			foreach (FieldInfo _f in SerializedFields(o.GetType()))
			{
				Type _t = _f.FieldType;
				if (_t.IsValueType || typeof(Object).IsAssignableFrom(_t) || _f.GetValue(o) != null) continue;
				if (_t == typeof(string)) _f.SetValue(o, string.Empty);
				else if (_t.IsArray) _f.SetValue(o, Array.CreateInstance(_t.GetElementType(), 0));
				else
				{
					object _v = NewInstance(_t);
					if (!_t.IsGenericType) FillSerialized(_v, depth + 1);
					_f.SetValue(o, _v);
				}
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object _o) return map.TryGetValue(_o, out Object _n) ? _n : _o;
			Type _t = v.GetType();
			if (_t.IsPrimitive || _t.IsEnum || v is string || depth > 10) return v;
			if (v is Array _a)
			{
				Array _copy = Array.CreateInstance(_t.GetElementType(), _a.Length);
				for (int _i = 0; _i < _a.Length; _i++) _copy.SetValue(CopyValue(_a.GetValue(_i), map, depth + 1), _i);
				return _copy;
			}
			if (v is System.Collections.IList _l)
			{
				System.Collections.IList _copy = (System.Collections.IList)Activator.CreateInstance(_t);
				foreach (object _e in _l) _copy.Add(CopyValue(_e, map, depth + 1));
				return _copy;
			}
			object _c = _t.IsValueType ? v : NewInstance(_t);
			CopyFields(v, _c, map, depth + 1);
			return _c;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo _f in SerializedFields(from.GetType()))
			{
				if (_f.DeclaringType == typeof(Object)) continue;
				_f.SetValue(to, CopyValue(_f.GetValue(from), map, depth));
			}
		}

		/// <summary>Instantiate: copies the hierarchy with its serialized values, points inner references at the copies, then wakes it.</summary>
		internal static Object Clone(Object original, Transform parent, bool pose = false, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
		{
			if (original is ScriptableObject || !(original is GameObject || original is Component))
			{
				Object _copy = (Object)NewInstance(original.GetType());
				CopyFields(original, _copy, new Dictionary<Object, Object>(), 0);
				_copy.name = original.name + "(Clone)";
				return _copy;
			}
			GameObject _source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> _map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> _pairs = new List<KeyValuePair<Component, Component>>();
			GameObject _root = CloneTree(_source, _map, _pairs);
			foreach (KeyValuePair<Component, Component> _p in _pairs) CopyFields(_p.Key, _p.Value, _map, 0);
			_root.name = _source.name + "(Clone)";
			if (parent != null) _root.transform.SetParent(parent, false);
			if (pose) { _root.transform.position = position; _root.transform.rotation = rotation; }
			List<GameObject> _all = new List<GameObject>();
			Subtree(_root, _all);
			foreach (GameObject _go in _all)
				if (_go.activeInHierarchy)
					foreach (Component _c in _go.components.ToArray())
					{
						if (building > 0) toWake.Add(_c);
						else Wake(_c);
					}
			return original is GameObject ? (Object)_root : _map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject _go = new GameObject(src.name, false);
			_go._activeSelf = src._activeSelf;
			_go.layer = src.layer;
			_go.tag = src.tag;
			map[src] = _go;
			foreach (Component _c in src.components)
			{
				if (_c.destroyed) continue;
				Component _n = NewComponent(_go, _c.GetType());
				_go.components.Add(_n);
				map[_c] = _n;
				if (_c is Transform _st)
				{
					Transform _nt = (Transform)_n;
					_go._transform = _nt;
					_nt._localPosition = _st._localPosition;
					_nt._localRotation = _st._localRotation;
					_nt._localScale = _st._localScale;
				}
				else pairs.Add(new KeyValuePair<Component, Component>(_c, _n));
			}
			foreach (Transform _child in src.transform.children)
			{
				GameObject _cc = CloneTree(_child.gameObject, map, pairs);
				_cc.transform._parent = _go.transform;
				_go.transform.children.Add(_cc.transform);
			}
			return _go;
		}
	}
}
