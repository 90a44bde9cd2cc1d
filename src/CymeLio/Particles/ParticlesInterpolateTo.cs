/*
 * Pulls each live particle toward a destination point over its life. Each step uses a fraction
 * read from the interpolation curve at the particle's age ratio. The destination comes from
 * destinationTransform at Init or from SetDestination. When destinationTransformRealtime is set,
 * it is read from the transform every frame instead.
 */
using UnityEngine;
	
namespace CymeLio.Particles
{
	[RequireComponent(typeof(ParticleSystem))]
	public class ParticlesInterpolateTo : ParticlesAffector
	{
		//***********************************************************************
		// MEMBERS / GETTERS / SETTERS
		//***********************************************************************

		public	Transform			destinationTransform;
		public	bool				destinationTransformRealtime;
		public	AnimationCurve		interpolation;

		private Vector3				destination = new Vector3();



		//***********************************************************************
		// STARTUP
		//***********************************************************************
		
		protected override void Init()
		{
			base.Init();

			if(destinationTransform != null)
			{
				SetDestination(destinationTransform.position);
			}
		}


		//***********************************************************************
		// CONFIG
		//***********************************************************************

		public void SetDestination(Vector3 pDestination)
		{
			destination = pDestination;
		}

		
		//***********************************************************************
		// PARTICLES
		//***********************************************************************
		
		protected override void ProcessParticles()
		{
			base.ProcessParticles();

			int i;
			float ratioLinear;
			float ratioInterpolation;

			// grab desintation
			if(destinationTransformRealtime)
			{
				// In realtime mode this overwrites any value given through SetDestination, and
				// destinationTransform must be set.
				destination = destinationTransform.position;
			}

			for(i=0; i<aliveCount; i++)
			{
				// The ratio is 0 at birth and 1 at death. For example, 0.5 remaining of a 2-second
				// start lifetime gives 1 − 0.25 = 0.75.
				ratioLinear = 1f - particles[i].lifetime / particles[i].startLifetime;
				ratioInterpolation = interpolation.Evaluate(ratioLinear);

				// assign new position
				particlePosition.x = particles[i].position.x + (destination.x - particles[i].position.x) * ratioInterpolation;
				particlePosition.y = particles[i].position.y + (destination.y - particles[i].position.y) * ratioInterpolation;
				particlePosition.z = particles[i].position.z + (destination.z - particles[i].position.z) * ratioInterpolation;

				// The move is applied every frame to the current position, so it compounds. A
				// curve value of 0.1 closes 10% of the remaining gap each frame, not 10% of the
				// original distance.
				particles[i].position	= particlePosition;
			}
		}
	}
}
