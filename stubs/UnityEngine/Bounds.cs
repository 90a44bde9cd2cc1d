// Stand-in for UnityEngine.Bounds: axis-aligned box (center, extents) with ray tests.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Bounds : IEquatable<Bounds>
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
		public void Expand(float amount) { m_Extents += new Vector3(amount, amount, amount) * 0.5f; }

		// Slab test; distance along the ray to the entry point, 0 when the origin is inside.
		public bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2)
				{
					float t = t1; t1 = t2; t2 = t;
				}
				tNear = Math.Max(tNear, t1);
				tFar = Math.Min(tFar, t2);
				if (tNear > tFar || tFar < 0f)
					return false;
			}
			distance = Math.Max(tNear, 0f);
			return true;
		}

		/// <summary>
		/// No == or != operators are declared here, unlike Unity's Bounds, so compare with Equals.
		/// </summary>
		public bool Equals(Bounds other) { return m_Center.Equals(other.m_Center) && m_Extents.Equals(other.m_Extents); }
		public override bool Equals(object other) { return other is Bounds b && Equals(b); }
		public override int GetHashCode() { return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2); }
		public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
	}
}
