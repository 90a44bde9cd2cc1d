/*
 * Builds a path from four-point segments sampled with CurveHelper.Bezier_At. It then optionally
 * smooths corners and resamples to resolution points. The point count must be 4, 6, 8 and so on:
 * the first four points form one segment and every further pair adds another.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CymeLio.Paths
{
	public class PathObjectQuadratic : PathObject
	{
		//***********************************************************************
		// CONSTANTS
		//***********************************************************************

		[Header("Smoothing")]
		public	bool			smooth;
		public	float			smoothAngle = 30;
		public	int				smoothInterations = 5;
		
		[Header("Sampling")]
		public	bool			dontResample;
		public	int				resolution = 100;
		public	int				samplesPerCurve = 10;



		//***********************************************************************
		// MAKE
		//***********************************************************************
		
		public override void Make()
		{
			int i, j;
			List<Vector3> r = new List<Vector3>();

			// Example: 6 points give one segment from points 0–3 and a second at i = 5. 5 points
			// fail this test and leave path empty.
			if(points.Length >= 4 && (points.Length-4) % 2 == 0)
			{
				for(i=3; i<points.Length; i+=2)
				{
					Vector3[] curve;

					if(i == 3)
					{
						curve = new Vector3[4] { points[i-3].transform.position, points[i-2].transform.position, points[i-1].transform.position, points[i].transform.position };
					}
					else
					{
						// The second control point is points[i-3] mirrored through points[i-2],
						// the shared endpoint, so the new segment leaves along the line the
						// previous one arrived on. For example, p2 = (1,0,0) and p3 = (2,0,0) give
						// (3,0,0).
						Vector3 derived	= (points[i-2].transform.position - points[i-3].transform.position);
						derived = points[i-2].transform.position + derived;
						curve = new Vector3[4] { points[i-2].transform.position, derived, points[i-1].transform.position, points[i].transform.position };
					}

					// Each segment stops short of ratio 1. Its end point arrives as the next
					// segment's first sample, and the last point is appended after the loop.
					for(j=0; j<samplesPerCurve; j++)
					{
						float ratio		= j/(float)samplesPerCurve;
						Vector3 loc		= CurveHelper.Bezier_At(curve, ratio);
						r.Add(loc);
					}
				}
				r.Add(points[points.Length-1].transform.position);
			}
			else
			{
				Debug.LogWarning("PathObjectBezier: Path needs 3 or more points and for their to be an ODD number of points.");
			}

			// grab path result...
			path = r.ToArray();

			// smoothe path
			if(smooth)
			{
				// Smoothing runs before resampling, so resolution applies to the smoothed path.
				path = CurveHelper.Path_SmoothCorners(path, smoothAngle, smoothInterations);
			}
			
			// resample if not specified otherwise..
			if(!dontResample)
			{
				// resample
				if(path.Length >= 2)
				{
					path = CurveHelper.Path_Resample(path, resolution);
				}
				else
				{
					Debug.LogWarning("PathObjectBezier: Path needs 2 or more points and for the points to.");
				}

			}
		}
	}

}
