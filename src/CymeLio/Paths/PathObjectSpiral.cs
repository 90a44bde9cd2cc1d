/*
 * Builds a path winding from start to finish. Each sample blends the two positions and rotations,
 * then offsets outward by a radius at an angle about the blended rotation's Z axis. Animation
 * curves drive the radius, the angle and the blend. The result is resampled to resolution points.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CymeLio.Paths
{
	public class PathObjectSpiral : PathObject
	{
		//***********************************************************************
		// CONSTANTS
		//***********************************************************************

		public	Transform		start;
		public	Transform		finish;
		public	int				samples;
		public	int				resolution;
		
		public	AnimationCurve	radius;
		public	AnimationCurve	angle;
		public	AnimationCurve	distribution;



		//***********************************************************************
		// MAKE
		//***********************************************************************
		
		public override void Make()
		{
			int i;
			List<Vector3> r = new List<Vector3>();

			float theRadius = 500;
			float theAngle;
			float theRatio;
			Vector3 theResult = new Vector3();


			// With start or finish unset, path keeps whatever it held before.
			if(start != null && finish != null)
			{
				r = new List<Vector3>();
				
				for(i=0; i<samples; i++)
				{
					// The ratio runs 0, 1/samples … (samples − 1)/samples. With samples = 4 that
					// is 0, 0.25, 0.5 and 0.75, so it never reaches 1.
					theRatio = (float)i / samples;

					theRadius = radius.Evaluate(theRatio);
					theAngle = angle.Evaluate(theRatio);
					// radius and angle use the linear ratio, while the remapped distribution value
					// drives the position and rotation blend.
					theRatio = distribution.Evaluate(theRatio);

					Quaternion spinny = Quaternion.Lerp(start.rotation, finish.rotation, theRatio) * Quaternion.AngleAxis(theAngle, Vector3.forward);
					theResult = Vector3.Lerp(start.position, finish.position, theRatio);

					theResult += spinny * Vector3.left * theRadius;

					r.Add(theResult);
				}

				path = r.ToArray();
				path = CurveHelper.Path_Resample(path, resolution);
			}			
		}
	}
}
