/*
 * Builds the path from consecutive point triples that share endpoints (0-1-2, then 2-3-4, …). Each
 * triple is sampled with CurveHelper.Bezier_At, and the result is resampled to resolution points
 * with CurveHelper.Path_Resample.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CymeLio.Paths
{
	public class PathObjectBezier : PathObject
	{
		//***********************************************************************
		// CONSTANTS
		//***********************************************************************
		
		public	int	resolution;
		public	int samplesPerCurve;


		//***********************************************************************
		// MAKE
		//***********************************************************************
		
		public override void Make()
		{
			int i, j;
			List<Vector3> r = new List<Vector3>();

			if(points.Length%2==1 && points.Length >=3)
			{
				for(i=2; i<points.Length; i+=2)
				{
					Vector3 [] curve = new Vector3[3] { points[i-2].transform.position, points[i-1].transform.position, points[i].transform.position };

					// Samples stop short of ratio 1, so each shared endpoint appears once, as the
					// next curve's first sample. The final point is added after the loop. Example:
					// 5 points and 10 samples give 2 × 10 + 1 = 21 positions before resampling.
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
				Debug.LogError("PathObjectBezier: Path needs 3 or more points and for their to be an ODD number of points.");
			}

			// With an invalid point count, r is empty, so path becomes empty and the second error
			// is logged as well.
			path = r.ToArray();
			if(path.Length >= 2)
			{
				path = CurveHelper.Path_Resample(path, resolution);
			}
			else
			{
				Debug.LogError("PathObjectBezier: Path needs 2 or more points and for teh points to.");
			}
		}
	}
}
