/*
 * Tests particle affector components on bare particle systems. Affected builds each system with a
 * chosen start lifetime and then attaches the affector. Each test plays the system, advances the
 * engine clock and reads the particles back through Particles, which copies the live particles
 * into an array sized to the current count.
 */
using CymeLio.Particles;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	public class ParticleTests : EngineTest
	{
		static ParticleSystem.Particle[] Particles(ParticleSystem pSystem)
		{
			ParticleSystem.Particle[] _particles = new ParticleSystem.Particle[pSystem.particleCount];
			pSystem.GetParticles(_particles);
			return _particles;
		}

		/// <summary>
		/// Creates a new object with a particle system of the given start lifetime, then adds the
		/// affector T to that same object.
		/// </summary>
		static T Affected<T>(float pLifetime) where T : ParticlesAffector
		{
			GameObject _go = new GameObject(typeof(T).Name);
			ParticleSystem _system = _go.AddComponent<ParticleSystem>();
			_system.startLifetime = pLifetime;
			return _go.AddComponent<T>();
		}

		[Fact]
		public void AffectorCullsOldParticlesAndReportsTheDrop()
		{
			ParticlesAffector _affector = Affected<ParticlesAffector>(1f);
			_affector.cull = true;
			ParticleSystem _system = _affector.GetComponent<ParticleSystem>();
			int _culled = 0, _dropped = 0;
			_affector.__culled += _n => _culled += _n;
			_affector.__stackDecrease += _n => _dropped += _n;
			_system.Play();
			// Runs half a second of default emission, then emits three fresh particles. After the
			// last 0.25 s only those three remain, each with more than 0.7 of its 1 s lifetime
			// left, while both events report the older ones removed.
			Engine.Run(0.5f);
			_system.Emit(3);
			Engine.Run(0.25f);

			Assert.Equal(10, _culled);
			Assert.Equal(10, _dropped);
			Assert.Equal(3, _system.particleCount);
			Assert.All(Particles(_system), _p => Assert.True(_p.remainingLifetime > 0.7f));
		}

		[Fact]
		public void MagnetPullsParticlesTowardItsTransform()
		{
			ParticlesMagnet _magnet = null;
			Engine.Build(() =>
			{
				// A flat curve at 1 keeps the pull equal at every distance. Particles start near
				// the origin, well within the magnet's 20-unit range at x = 10.
				_magnet = Affected<ParticlesMagnet>(5f);
				_magnet.magnetTransform = new GameObject("magnet").transform;
				_magnet.magnetTransform.position = new Vector3(10f, 0f, 0f);
				_magnet.attractionDistance = 20f;
				_magnet.attractionVelocity = 4f;
				_magnet.attractionCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
			});
			ParticleSystem _system = _magnet.GetComponent<ParticleSystem>();
			_system.Play();
			Engine.Run(1f);

			// Accelerating at 4 units/s², a particle covers about 2 units in the first second.
			foreach (ParticleSystem.Particle _p in Particles(_system))
			{
				Assert.InRange(_p.position.x, 1.8f, 2.2f);
				Assert.InRange(_p.velocity.x, 3.9f, 4.1f);
				// The pull runs straight along x, so y stays at 0.
				Assert.Equal(0f, _p.position.y, 3);
			}

			_magnet.frictionActive = true;
			// Friction this high removes almost all velocity within 0.1 s.
			_magnet.friction = 1000f;
			Engine.Run(0.1f);
			Assert.All(Particles(_system), _p => Assert.True(_p.velocity.magnitude < 0.1f));
		}

		[Fact]
		public void InterpolateToMovesParticlesToTheDestinationByLife()
		{
			ParticlesInterpolateTo _interpolate = null;
			Engine.Build(() =>
			{
				_interpolate = Affected<ParticlesInterpolateTo>(1f);
				_interpolate.destinationTransform = new GameObject("destination").transform;
				_interpolate.destinationTransform.position = new Vector3(0f, 10f, 0f);
				// The linear 0→1 curve maps life fraction straight to progress toward the
				// destination: after 0.1 s of a 1 s life, a particle has covered about 1 of the 10
				// units.
				_interpolate.interpolation = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			});
			ParticleSystem _system = _interpolate.GetComponent<ParticleSystem>();
			_system.Play();
			Engine.Step(0.1f);
			Assert.All(Particles(_system), _p => Assert.InRange(_p.position.y, 0.9f, 1.1f));
			Engine.Run(0.8f);
			Assert.Equal(10, _system.particleCount);
			Assert.All(Particles(_system), _p => Assert.InRange(_p.position.y, 9.99f, 10.001f));
		}
	}
}
