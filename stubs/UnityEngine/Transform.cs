// Stand-in for UnityEngine.Transform: local position/rotation/scale under a parent, world values, children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 _p = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return _parent == null ? _p : _parent.TransformPoint(_p);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent != null) p = _parent.InverseTransformPoint(p);
			return Unscale(Quaternion.Inverse(_localRotation) * (p - _localPosition));
		}
		public Vector3 TransformVector(Vector3 v)
		{
			Vector3 _v = _localRotation * Vector3.Scale(_localScale, v);
			return _parent == null ? _v : _parent.TransformVector(_v);
		}
		public Vector3 InverseTransformVector(Vector3 v)
		{
			if (_parent != null) v = _parent.InverseTransformVector(v);
			return Unscale(Quaternion.Inverse(_localRotation) * v);
		}
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		Vector3 Unscale(Vector3 v)
		{
			return new Vector3(_localScale.x == 0 ? 0 : v.x / _localScale.x, _localScale.y == 0 ? 0 : v.y / _localScale.y, _localScale.z == 0 ? 0 : v.z / _localScale.z);
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 _d = worldPosition - position;
			if (_d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(_d, worldUp);
		}

		// obsolete form: turns about an axis through the transform's own position
		public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle, axis) * rotation; }

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this || (_parent == p && !ReferenceEquals(p, null))) return;
			Vector3 _pos = position; Quaternion _rot = rotation; Vector3 _scale = lossyScale;
			List<GameObject> _before = Engine.ActiveSubtree(gameObject);
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = _pos;
				rotation = _rot;
				Vector3 _ps = p == null ? Vector3.one : p.lossyScale;
				_localScale = new Vector3(_ps.x == 0 ? 0 : _scale.x / _ps.x, _ps.y == 0 ? 0 : _scale.y / _ps.y, _ps.z == 0 ? 0 : _scale.z / _ps.z);
			}
			Engine.ActiveChanged(gameObject, _before);
		}

		public Transform root { get { Transform _t = this; while (_t._parent != null) _t = _t._parent; return _t; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range gives the list's ArgumentOutOfRangeException here, while Unity
		/// throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string n)
		{
			Transform _t = this;
			foreach (string _part in n.Split('/'))
			{
				Transform _next = null;
				foreach (Transform _c in _t.children) if (_c.name == _part) { _next = _c; break; }
				if (_next == null) return null;
				_t = _next;
			}
			return _t;
		}
		/// <summary>
		/// Walks a copy of the children taken at the call, so reparenting during the loop does not
		/// change what it visits; Unity's enumerator reads the live children by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
	}
}
