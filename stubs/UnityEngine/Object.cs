// Stand-in for UnityEngine.Object: names, Unity's null semantics for destroyed objects, Destroy, Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[SerializeField] internal string m_Name = string.Empty;
		internal bool destroyed;
		static int nextId;
		readonly int id = ++nextId;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		/// <summary>
		/// Two distinct destroyed objects are equal here; Unity compares instance IDs, so they
		/// differ.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			bool _an = IsNull(a), _bn = IsNull(b);
			if (_an || _bn) return _an && _bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object _o ? this == _o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return id; }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { if (!IsNull(o)) Engine.QueueDestroy(o, t); }
		public static void DestroyObject(Object o) { Destroy(o); }
		public static void DestroyImmediate(Object o) { if (!IsNull(o)) Engine.DestroyNow(o); }

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject _go = o as GameObject ?? (o as Component)?.gameObject;
			// A child here marks its root persistent; Unity accepts only root objects and warns
			// otherwise.
			if (_go != null) _go.transform.root.gameObject.persistent = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
		/// <summary>
		/// worldPositionStays is ignored here; Unity, given true, keeps the clone's world pose.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			T _clone = (T)Engine.Clone(original, parent);
			return _clone;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Object _o in Engine.LiveObjects(typeof(T))) return (T)_o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> _list = new List<T>();
			foreach (Object _o in Engine.LiveObjects(typeof(T))) _list.Add((T)_o);
			return _list.ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject _o = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.FillSerialized(_o, 0);
			return _o;
		}
	}
}
