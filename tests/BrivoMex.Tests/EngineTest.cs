using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrivoMex.Tests
{
	/// <summary>Each test starts on a fresh engine with its own saved-data folder.</summary>
	public abstract class EngineTest : IDisposable
	{
		protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "brivomex-tests-" + Guid.NewGuid().ToString("N"));

		protected EngineTest()
		{
			System.Environment.SetEnvironmentVariable("BRIVOMEX_DATA", dataPath);
			Engine.Reset();
			EventManager.Init();
		}

		public virtual void Dispose()
		{
			Engine.Reset();
			if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
		}

		/// <summary>A prefab with one component, its fields set by the caller before anything wakes.</summary>
		protected static T Prefab<T>(string name, Action<T> setup = null) where T : Component
		{
			GameObject _go = Engine.Prefab(new GameObject(name));
			T _c = _go.AddComponent<T>();
			if (setup != null) setup(_c);
			return _c;
		}

		/// <summary>The whole cell a component stands on.</summary>
		protected static Vector3 Cell(Component c)
		{
			Vector3 _p = c.transform.position;
			return new Vector3(Mathf.Round(_p.x), Mathf.Round(_p.y), Mathf.Round(_p.z));
		}

		/// <summary>Runs frames at the host's step until the condition holds, at most seconds long.</summary>
		protected static bool Until(Func<bool> condition, float seconds = 5f)
		{
			for (float _t = 0f; _t < seconds && !condition(); _t += 1f / 60f) Engine.Step(1f / 60f);
			return condition();
		}

		protected static void Load(string scene, float seconds = 0.1f)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
			Engine.Run(seconds);
		}
	}
}
