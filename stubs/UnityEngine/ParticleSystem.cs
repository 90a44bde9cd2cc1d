// Stand-in for UnityEngine.ParticleSystem: keeps a list of particles that move by their velocity and age each frame; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
			// The older name of remainingLifetime.
			public float lifetime { get { return remainingLifetime; } set { remainingLifetime = value; } }
		}

		// Particles Play emits when the system holds none (there is no emission module here).
		private const int PLAY_BURST = 10;

		public int maxParticles = 1000;
		public float startLifetime = 5f;
		public Color startColor = Color.white;

		private List<Particle> m_Particles = new List<Particle>();
		private bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }
		public int particleCount { get { return m_Particles.Count; } }

		public void Play()
		{
			m_Playing = true;
			if (m_Particles.Count == 0) Emit(PLAY_BURST);
		}

		// Stops emitting; the particles alive go on until their lifetime ends.
		public void Stop()
		{
			m_Playing = false;
		}

		public void Clear()
		{
			m_Particles.Clear();
		}

		// Adds up to count particles at rest at the system's position, within maxParticles.
		public void Emit(int count)
		{
			for (int i = 0; i < count && m_Particles.Count < maxParticles; i++)
			{
				Particle _p = new Particle();
				_p.position = transform.position;
				_p.startLifetime = startLifetime;
				_p.remainingLifetime = startLifetime;
				m_Particles.Add(_p);
			}
		}

		public int GetParticles(Particle[] particles)
		{
			int _n = System.Math.Min(particles.Length, m_Particles.Count);
			m_Particles.CopyTo(0, particles, 0, _n);
			return _n;
		}

		// Replaces the particles with the first size of the array; a particle with no lifetime left is removed.
		public void SetParticles(Particle[] particles, int size)
		{
			m_Particles.Clear();
			for (int i = 0; i < size && m_Particles.Count < maxParticles; i++)
			{
				if (particles[i].remainingLifetime > 0f) m_Particles.Add(particles[i]);
			}
		}

		private void Update()
		{
			float _dt = Time.deltaTime;
			for (int i = m_Particles.Count - 1; i >= 0; i--)
			{
				Particle _p = m_Particles[i];
				_p.remainingLifetime -= _dt;
				_p.position += _p.velocity * _dt;
				if (_p.remainingLifetime > 0f) m_Particles[i] = _p;
				else m_Particles.RemoveAt(i);
			}
		}
	}
}
