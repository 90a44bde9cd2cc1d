// Stand-in for UnityEngine.GameObject: holds a Transform and components, active state, layer, tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool persistent;
		internal bool isPrefab;
		internal string sceneName;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool withTransform)
		{
			m_Name = name;
			sceneName = Engine.currentScene;
			Engine.Register(this);
			if (withTransform)
			{
				_transform = Engine.NewComponent<Transform>(this);
				components.Add(_transform);
			}
		}

		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!_activeSelf || destroyed) return false;
				Transform _p = _transform._parent;
				return _p == null ? !isPrefab : _p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			List<GameObject> _before = Engine.ActiveSubtree(this);
			_activeSelf = value;
			Engine.ActiveChanged(this, _before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

		public T GetComponent<T>()
		{
			foreach (Component _c in components) if (_c is T _t && !_c.destroyed) return _t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component _c in components) if (type.IsInstanceOfType(_c) && !_c.destroyed) return _c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> _list = new List<T>();
			foreach (Component _c in components) if (_c is T _t && !_c.destroyed) _list.Add(_t);
			return _list.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			if (!includeInactive && !activeChain) return default(T);
			T _own = GetComponent<T>();
			if (_own != null) return _own;
			foreach (Transform _child in _transform.children)
			{
				T _found = _child.gameObject.GetComponentInChildren<T>(includeInactive);
				if (_found != null) return _found;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> _list = new List<T>();
			Collect(this, includeInactive, _list);
			return _list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeChain) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform _child in go._transform.children) Collect(_child.gameObject, includeInactive, list);
		}
		// active up the chain; a prefab's objects count as active for queries
		internal bool activeChain { get { return _activeSelf && !destroyed && (_transform._parent == null || _transform._parent.gameObject.activeChain); } }
		public T GetComponentInParent<T>()
		{
			// This stub also returns components from inactive parents, while Unity's
			// GetComponentInParent without includeInactive only returns components on active
			// GameObjects.
			for (Transform _t = _transform; _t != null; _t = _t._parent)
			{
				T _c = _t.gameObject.GetComponent<T>();
				if (_c != null) return _c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value = null) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] _parts = name.Trim('/').Split(new[] { '/' }, 2);
				foreach (GameObject _go in Engine.objects)
					if (_go.name == _parts[0] && _go._transform._parent == null && _go.activeInHierarchy)
					{
						Transform _t = _go._transform.Find(_parts[1]);
						if (_t != null && _t.gameObject.activeInHierarchy) return _t.gameObject;
					}
				return null;
			}
			foreach (GameObject _go in Engine.objects)
				if (_go.name == name && _go.activeInHierarchy) return _go;
			return null;
		}
	}
}
