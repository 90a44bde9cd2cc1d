/*
 * Holds a path as an array of world positions built by Make from the points transforms, and
 * answers queries on it. It gives the position at a 0–1 ratio, the total length through
 * CurveHelper, the axis-aligned bounds, and a flat ribbon mesh along the path. Subclasses override
 * Make to build curved paths. Every query reads path, so Make must run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CymeLio.Paths
{
	public class PathObject : MonoBehaviour
	{
		//***********************************************************************
		// MEMBERS
		//***********************************************************************

		public	Transform[]			points;
		public	Vector3[]			path;

		// temp members
		private int					_temp_index_a;
		/// <summary>
		/// Scratch fields shared by both Lerp overloads, so neither allocates per call.
		/// </summary>
		private int					_temp_index_b;
		private float				_temp_ratio;


		//***********************************************************************
		// MAKE
		//***********************************************************************

		public virtual void Make()
		{
			int i;
			List<Vector3> r = new List<Vector3>();
			for(i=0; i<points.Length; i++)
			{
				r.Add(points[i].position);
			}
			path = r.ToArray();
		}


		//***********************************************************************
		// CALCULATIONS
		//***********************************************************************

		public virtual Vector3 Lerp(float pRatio)
		{
			// The ratio is spread evenly over point indices, not over distance. With 5 points and
			// 0.6, 4 × 0.6 = 2.4 gives indices 2 and 3 with blend 0.4. Ratio 1 gives index 4 for
			// both ends. pRatio must stay within 0–1 to index inside the array.
			_temp_index_a = (int)Mathf.Floor((path.Length - 1) * pRatio);
			_temp_index_b = (int)Mathf.Ceil((path.Length - 1) * pRatio);
			
			_temp_ratio = (path.Length - 1) * pRatio - _temp_index_a;
			
			return Vector3.Lerp(path[_temp_index_a], path[_temp_index_b], _temp_ratio);
		}

		public virtual void Lerp(float pRatio, ref Vector3 pReturn)
		{
			_temp_index_a = (int)Mathf.Floor((path.Length - 1) * pRatio);
			_temp_index_b = (int)Mathf.Ceil((path.Length - 1) * pRatio);
			
			_temp_ratio = (path.Length - 1) * pRatio - _temp_index_a;

			// Same result as the overload above, written into pReturn instead of returned.
			pReturn = Vector3.Lerp(path[_temp_index_a], path[_temp_index_b], _temp_ratio);
		}

		public virtual float Distance()
		{
			return CurveHelper.Path_GetDistance(path);
		}

		public Bounds GetPathBounds()
		{
			int i;
			Bounds r = new Bounds();
			Vector3 _min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 _max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			for(i=0; i<path.Length; i++)
			{
				// min
				_min.x = path[i].x < _min.x ? path[i].x : _min.x;
				_min.y = path[i].y < _min.y ? path[i].y : _min.y;
				_min.z = path[i].z < _min.z ? path[i].z : _min.z;

				// max
				_max.x = path[i].x > _max.x ? path[i].x : _max.x;
				_max.y = path[i].y > _max.y ? path[i].y : _max.y;
				_max.z = path[i].z > _max.z ? path[i].z : _max.z;
			}
			// SetMinMax turns the componentwise extremes into the box's center and size.
			r.SetMinMax(_min, _max);

			return r;
		}

		public virtual GameObject CreateLine(string pName, float pThickness, Material pMaterial = null, bool pSpreadUVs = false)
		{
			int i;
			// containers
			List<Vector3>	v	= new List<Vector3>();
			List<Vector2>	uv	= new List<Vector2>();
			List<int>		t	= new List<int>();
			List<Color>		c	= new List<Color>();

			// temps
			Vector3	off		= new Vector3();
			Vector3	dir		= new Vector3();
			Vector3	nextDir = new Vector3();

			// This local copy shadows the field. At least two points are needed, because the first
			// vertex looks ahead to path[1].
			List <Vector3>	path = new List<Vector3>(this.path);
			float			pathDistance = this.Distance();
			float			accum = 0;

			// verts
			for(i=0; i<path.Count; i++)
			{
				// accum is the path length walked up to point i, and it drives the spread UVs.
				accum += i == 0 ? 0 : Vector3.Distance(path[i], path[i-1]);

				dir = i == 0 ? path[i+1] - path[i] : path[i] - path[i-1];
				dir.Normalize();

				// Interior points average the incoming and outgoing directions, so the ribbon's
				// width turns halfway at each corner instead of following one segment.
				if(i > 0 && i < path.Count-1)
				{
					nextDir = path[i+1] - path[i];
					nextDir.Normalize();
					dir = (dir + nextDir) * 0.5f;
				}

				// Crossing world forward with the direction gives a width vector perpendicular to
				// both. For a path in the XY plane, the ribbon lies in that plane.
				off = Vector3.Cross(Vector3.forward, dir);
				off.Normalize();

				// Vertices come in pairs, one on each side of every path point, at indices 2k and
				// 2k+1.
				v.Add(path[i] + off * pThickness * 0.5f);
				v.Add(path[i] - off * pThickness * 0.5f);

				c.Add(Color.white);
				c.Add(Color.white);

				// uvs
				if(pSpreadUVs)
				{
					// u runs from 0 at the start to 1 at the end by walked length, while v is 0
					// and 1 across the width.
					float uvC = accum / pathDistance;
					uv.Add(new Vector2(uvC, 0));
					uv.Add(new Vector2(uvC, 1));
				}
			}

			// triangles
			for(i=2; i<v.Count; i+=2)
			{
				// Each step joins the vertex pairs of points k−1 and k. For example, i = 2 gives
				// triangles (0, 2, 1) and (2, 3, 1).
				t.AddRange(new int[]{i-2, i, i-1});
				t.AddRange(new int[]{i, i+1, i-1});
			}

			// uvs (careful not to twist)
			if(!pSpreadUVs)
			{
				for(i=0; i<v.Count; i+=2)
				{
					// i steps by 2, so u alternates 0, 1, 0 … per path point and the texture
					// repeats on each segment.
					float uvC = (i % 4 == 0) ? 0 : 1;
					uv.Add(new Vector2(uvC, 0));
					uv.Add(new Vector2(uvC, 1));
				}
			}


			// make mesh
			Mesh m		= new Mesh();
			m.vertices	= v.ToArray();
			m.triangles	= t.ToArray();
			m.RecalculateNormals();
			m.RecalculateBounds();
			// Both UV branches and the color list add two entries per path point, matching the
			// vertex count.
			m.uv		= uv.ToArray();
			m.colors	= c.ToArray();
			
			
			// make object
			GameObject r= new GameObject(pName);
			MeshFilter f= r.AddComponent<MeshFilter>();
			f.mesh		= m;
			MeshRenderer rr	= r.AddComponent<MeshRenderer>();
			rr.material	= pMaterial;

			// return object
			return r;
		}

	}
}
