// Stand-in for UnityEngine's colliders and Physics2D queries: boxes from the transform answer rays and points; no simulation.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal virtual bool LocalBox(out Vector3 center, out Vector3 size) { center = size = Vector3.zero; return false; }

		/// <summary>The ray against the box in the collider's own space, so rotated and scaled boxes are exact.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			Vector3 _center, _size;
			if (!enabled || !gameObject.activeInHierarchy || !LocalBox(out _center, out _size)) return false;
			Ray _local = new Ray(transform.InverseTransformPoint(ray.origin), transform.InverseTransformVector(ray.direction));
			float _scale = transform.InverseTransformVector(ray.direction).magnitude;
			float _t;
			if (!new Bounds(_center, _size).IntersectRay(_local, out _t)) return false;
			float _distance = _scale == 0f ? 0f : _t / _scale;
			if (_distance > maxDistance) return false;
			// The normal is the reversed ray direction in this stub; Unity returns the surface
			// normal of the face hit.
			hitInfo = new RaycastHit { point = ray.GetPoint(_distance), distance = _distance, collider = this, normal = -ray.direction };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool LocalBox(out Vector3 pCenter, out Vector3 pSize) { pCenter = center; pSize = size; return true; }

		public override Bounds bounds
		{
			get
			{
				Bounds _b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int _i = 0; _i < 8; _i++)
					_b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((_i & 1) == 0 ? -1 : 1, (_i & 2) == 0 ? -1 : 1, (_i & 4) == 0 ? -1 : 1))));
				return _b;
			}
		}
	}

	public struct RaycastHit2D
	{
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public Collider2D collider { get; set; }
	}

	public class Collider2D : Behaviour
	{
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		/// <summary>
		/// The point is tested against the axis-aligned bounds, unlike Unity, which tests the
		/// collider's own shape, so rotated boxes can answer differently.
		/// </summary>
		public bool OverlapPoint(Vector2 point)
		{
			Bounds _b = bounds;
			return enabled && gameObject.activeInHierarchy && point.x >= _b.min.x && point.x <= _b.max.x && point.y >= _b.min.y && point.y <= _b.max.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 offset;
		public Vector2 size = Vector2.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 _a = transform.TransformPoint(new Vector3(offset.x - size.x * 0.5f, offset.y - size.y * 0.5f, 0f));
				Vector3 _b = transform.TransformPoint(new Vector3(offset.x + size.x * 0.5f, offset.y + size.y * 0.5f, 0f));
				Bounds _bounds = new Bounds(_a, Vector3.zero);
				_bounds.Encapsulate(_b);
				return _bounds;
			}
		}
	}

	public static class Physics2D
	{
		/// <summary>The nearest enabled 2D collider on the layers of layerMask, between the depths, that the segment enters.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -5, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
		{
			RaycastHit2D _best = default(RaycastHit2D);
			foreach (Object _o in Engine.LiveObjects(typeof(Collider2D)))
			{
				Collider2D _c = (Collider2D)_o;
				Bounds _b = _c.bounds;
				float _z = _c.transform.position.z;
				if (!_c.enabled || ((1 << _c.gameObject.layer) & layerMask) == 0 || _z < minDepth || _z > maxDepth) continue;
				Bounds _flat = new Bounds(new Vector3(_b.center.x, _b.center.y, 0f), new Vector3(_b.size.x, _b.size.y, 1f));
				float _t;
				if (!_flat.IntersectRay(new Ray(origin, direction), out _t) || _t > distance) continue;
				// As in the 3D raycast, the normal is the reversed direction, not the edge normal
				// Unity returns.
				if (_best.collider == null || _t < _best.distance)
					_best = new RaycastHit2D { point = origin + direction.normalized * _t, distance = _t, collider = _c, normal = -direction.normalized };
			}
			return _best;
		}
	}
}
