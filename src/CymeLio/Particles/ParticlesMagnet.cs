/*
 * Adds velocity toward magnetTransform to every live particle. The added velocity is scaled by
 * attractionCurve, evaluated at the particle's distance relative to attractionDistance. When
 * frictionActive is set, velocity is also damped by a factor based on frame time.
 */
using UnityEngine;
using System;

namespace CymeLio.Particles
{
	public class ParticlesMagnet : ParticlesAffector
	{
		//***********************************************************************
		// MEMBERS
		//***********************************************************************

		public	Transform			magnetTransform;
		public	float				attractionDistance;
		public	float				attractionVelocity;
		public	AnimationCurve		attractionCurve;

		public	bool				frictionActive;
		public	float				friction;


		private float distance;
		private Vector3 delta = new Vector3();
		private Vector3 unit = new Vector3();




		//***********************************************************************
		// PARTICLES
		//***********************************************************************
		
		protected override void ProcessParticles()
		{
			base.ProcessParticles();
			
			int i;
			float ratio;
			float frictionMultiplier = 0;

			// friction processes
			if(frictionActive)
			{
				// Example: friction 5 at 0.02 s per frame gives 1 / 1.1 ≈ 0.91, so velocity loses
				// about 9% that frame.
				frictionMultiplier = 1 / (1 + Time.deltaTime * friction);
			}

			for(i=0; i<aliveCount; i++)
			{
				// direction and lienar ratio
				unit		= magnetTransform.position - particles[i].position;
				distance	= unit.magnitude;
				unit.Normalize();
				// The ratio is 0 at the magnet, rises linearly to 1 at attractionDistance, and
				// stays clamped at 1 beyond it.
				ratio		= Mathf.Min(distance / attractionDistance, 1f);

				// velocity
				particles[i].velocity += attractionCurve.Evaluate(ratio) * unit * attractionVelocity * Time.deltaTime;

				// friction
				if(frictionActive)
				{
					particles[i].velocity *= frictionMultiplier;
				}
			}
		}
	}
}
