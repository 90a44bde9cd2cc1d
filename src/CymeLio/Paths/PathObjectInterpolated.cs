using UnityEngine;
using System.Collections.Generic;

namespace CymeLio.Paths
{
	/// <summary>
	/// One cubic curve between each pair of neighbouring points. Each point's forward axis sets the
	/// tangent there.
	/// </summary>
	public class PathObjectInterpolated : PathObject
	{
		//***********************************************************************
		// CONSTANTS
		//***********************************************************************
		
		public	int				resolution;
		public	int				samplesPerCurve;

		public	float			controlPointSize;


		//***********************************************************************
		// MAKE
		//***********************************************************************
		
		public override void Make()
		{
			int i, j;

			// store our result path
			List<Vector3> r = new List<Vector3>();

			// cycle through each point is our path
			if(points.Length >= 2)
			{
				for(i=1; i<points.Length; i++)
				{
					Vector3[] curve;

					// source points
					Vector3 pointSource		= points[i-1].position;
					Vector3 pointDest		= points[i].position;

					// forward vectors to create a control point
					Vector3 pointSourceFwd	= points[i-1].forward;
					// The tangent is reversed so the curve arrives travelling along the
					// destination's forward direction.
					Vector3 pointDestFwd	= points[i].forward * -1;

					// distance for setting control offsets
					float	pointsDist		= Vector3.Distance(pointSource, pointDest);
					
					// The control handles scale with the span. For example, with 10 units between
					// points and controlPointSize 0.3, each handle sits 3 units out.
					curve = new Vector3[4] { pointSource, pointSource + pointSourceFwd * pointsDist * controlPointSize, pointDest + pointDestFwd * pointsDist * controlPointSize, pointDest };

					for(j=0; j<samplesPerCurve; j++)
					{
						float ratio		= j/(float)samplesPerCurve;
						Vector3 loc		= CurveHelper.Bezier_At(curve, ratio);
						r.Add(loc);
					}
				}
				// Each curve leaves out its own end point; the last point closes the path.
				r.Add(points[points.Length-1].position);
			}

			// assign result path
			path = r.ToArray();
			path = CurveHelper.Path_Resample(path, resolution);
		}
	}
}
