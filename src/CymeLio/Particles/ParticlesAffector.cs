/*
 * Runs each frame while active is set and the particle system is playing. It copies the live
 * particles into a buffer and lets subclasses change them in ProcessParticles. It then optionally
 * culls nearly expired ones and writes the buffer back with SetParticles. Events report how many
 * particles were lost since the previous frame and how many were culled.
 */
using UnityEngine;
using System;

namespace CymeLio.Particles
{
	public class ParticlesAffector : MonoBehaviour
	{
		//***********************************************************************
		// EVENTS
		//***********************************************************************

		public event Action<int> __stackDecrease;
		public event Action<int> __culled;

		//***********************************************************************
		// MEMBERS / GETTERS / SETTERS
		//***********************************************************************

		public	bool				active = true;

		[Header("Culling")]
		[Tooltip("we use this to more accuratelly calculate particle death. If a more precise death count is needed, use this.")]
		public	bool		cull;
		public	float		cullLifetime = 0.3f;

		public	ParticleSystem		affectedSystem;
		protected ParticleSystem	_system;
		protected ParticleSystem.Particle[]	particles;
		
		/// <summary>
		/// aliveCountPrevious holds the previous processed frame's count, so the difference gives
		/// the drop reported by __stackDecrease.
		/// </summary>
		protected int               aliveCount;
		protected int               aliveCountPrevious;

		protected Vector3 particlePosition = new Vector3();


		//***********************************************************************
		// BUILT IN
		//***********************************************************************

		protected virtual void Awake()
		{
			Init();
		}

		protected virtual void Update()
		{
			if(active && _system.isPlaying)
			{
				// Example: 40 particles last frame and 35 now raise __stackDecrease(5). No event
				// fires when the count rises or stays the same.
				ProcessParticles();

				// culling
				if(cull) CullParticles();

				// reporting
				if(__stackDecrease != null && aliveCount < aliveCountPrevious) __stackDecrease(aliveCountPrevious - aliveCount);

				// assign new stack
				_system.SetParticles(particles, aliveCount);
			}
		}


		//***********************************************************************
		// STARTUP
		//***********************************************************************

		protected virtual void Init()
		{
			// set system
			_system = (affectedSystem != null) ? affectedSystem : GetComponent<ParticleSystem>();

			// The buffer is sized here and re-checked on every ProcessParticles in case
			// maxParticles grew.
			RefreshStack();
		}

		protected virtual void RefreshStack()
		{
			// The buffer only grows, to maxParticles. A lowered maximum keeps the larger array,
			// and GetParticles is never given less room than the system can hold.
			if(particles == null || particles.Length < _system.maxParticles)
			{
				particles = new ParticleSystem.Particle[_system.maxParticles];
			}
		}


		//***********************************************************************
		// PARTICLES
		//***********************************************************************

		protected virtual void ProcessParticles()
		{
			RefreshStack();

			// grab live system...
			aliveCountPrevious = aliveCount;
			// GetParticles fills entries from index 0 and returns how many particles are alive.
			// Only that many entries are valid for this frame.
			aliveCount = _system.GetParticles(particles);
		}

		protected virtual void CullParticles()
		{
			int i;
			int cullCount = 0;

			for(i=0; i<aliveCount; i++)
			{
				// lifetime here is the remaining time. Any particle with less than cullLifetime
				// left has it set to zero and is counted.
				if(particles[i].lifetime < cullLifetime)
				{
					particles[i].lifetime = 0;
					cullCount ++;
				}
			}

			// report
			if(__culled != null && cullCount > 0) __culled(cullCount);
		}
	}

}
