/*
 * Tests Bundle loading: a bundle tries the paths of its load pathway (Resources, streaming assets
 * or a remote address), reads a table of asset path to resource name, and creates its auto-load
 * items under a container. BundleManager keeps added bundles by name, and Global.OnSceneChange
 * returns scene-scoped bundles to Idle while global ones stay loaded. The constructor flushes the
 * manager and registers the crate prefab and the table as resources, so each test starts from the
 * same set.
 */
using System.Collections.Generic;
using System.IO;
using CymeLio;
using CymeLio.Bundles;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	public class BundleTests : EngineTest
	{
		/// <summary>
		/// One line of asset path = resource name; the resource is the crate prefab registered in
		/// the constructor.
		/// </summary>
		const string TABLE = "assets/props/crate.prefab=Props/Crate\n";

		public BundleTests()
		{
			BundleManager.Flush();
			GameObject _crate = Engine.Prefab(new GameObject("Crate"));
			// This local offset is what the test later finds added to the container's position.
			_crate.transform.localPosition = new Vector3(1f, 2f, 3f);
			Engine.RegisterResource("Props/Crate", _crate);
			Engine.RegisterResource("Bundles/props", new TextAsset(TABLE));
		}

		/// <summary>Polls a bundle as a loader would: done, or on to the next step of its pathway until all failed.</summary>
		static bool Poll(Bundle pBundle)
		{
			pBundle.Load();
			// The loop neither steps the engine nor waits, so each request has to finish or report
			// an error on its own.
			while (!pBundle.Request_IsDone())
			{
				if (pBundle.Request_Error()) return false;
			}
			// A request can finish and still leave the bundle short of Loaded, as the broken table
			// case shows, so the state is checked after Loaded().
			pBundle.Loaded();
			return pBundle.state == Bundle.State.Loaded;
		}

		static Bundle NewBundle(string pName, Bundle.LoadPathway pPathway, BundleManager.Scope pScope, Transform pContainer, params string[] pPaths)
		{
			return new Bundle
			{
				name = pName, loadPathway = pPathway, scope = pScope, paths = pPaths,
				autoLoad = new List<BundleAutoLoadItem> { new BundleAutoLoadItem { name = "crate", container = pContainer } }
			};
		}

		[Fact]
		public void BundlesLoadFromResourcesAndStreamingAutoLoadAndUnloadWithTheirScope()
		{
			Transform _container = new GameObject("container").transform;
			// With the crate's local offset (1, 2, 3) a crate under this container sits at world
			// (11, 2, 3).
			_container.position = new Vector3(10f, 0f, 0f);
			string _file = Path.Combine(Application.streamingAssetsPath, "props_test.bundle");
			Directory.CreateDirectory(Application.streamingAssetsPath);
			File.WriteAllText(_file, TABLE);
			try
			{
				Bundle _scene = NewBundle("props", Bundle.LoadPathway.Resource, BundleManager.Scope.Scene, _container, "Bundles/props");
				Bundle _global = NewBundle("streamed", Bundle.LoadPathway.Streaming, BundleManager.Scope.Global, _container, "props_test.bundle");
				int _loaded = 0;
				// Only _scene is watched, and the event is counted once across its Poll and Add.
				_scene.__loaded += () => _loaded++;

				Assert.True(Poll(_scene));
				Assert.True(Poll(_global));
				// _fresh has no container and is never added to the manager.
				Bundle _fresh = NewBundle("fresh", Bundle.LoadPathway.Streaming, BundleManager.Scope.Global, null, "props_test.bundle");
				_fresh.tryOverrideWebCache = true;
				Assert.True(Poll(_fresh));
				BundleManager.Add(_scene);
				BundleManager.Add(_global);
				Assert.Equal(1, _loaded);
				// Two crates: one each from _scene and _global, which share the container.
				Assert.Equal(2, _container.childCount);
				Assert.Equal(new Vector3(11f, 2f, 3f), _container.GetChild(0).position);
				// The auto-load name is "crate" and the lookup uses "CRATE", so names match
				// regardless of case.
				Assert.Equal("assets/props/crate.prefab", BundleManager.Get("props").GetPathFromName("CRATE"));
				Assert.Same(_global, BundleManager.Get("streamed"));

				// The scene-scoped bundle drops its data and goes back to Idle, the global one
				// stays Loaded, and the scene bundle can then be polled in again.
				Global.OnSceneChange();
				Assert.Equal(Bundle.State.Idle, _scene.state);
				Assert.Null(_scene.bundle);
				Assert.Equal(Bundle.State.Loaded, _global.state);
				Assert.True(Poll(_scene));
			}
			finally
			{
				File.Delete(_file);
			}
		}

		[Fact]
		public void PathwaysFallBackStepByStepAndFailOnlyWhenAllStepsFail()
		{
			// The first path is on the reserved .invalid domain, which never resolves, so loading
			// has to fall back to the Resources path that follows.
			Bundle _fallback = NewBundle("fallback", Bundle.LoadPathway.RemoteResources, BundleManager.Scope.Scene, null, "http://cdn.invalid/props", "Bundles/props");
			Assert.True(Poll(_fallback));
			Assert.NotNull(_fallback.bundle);

			// Both the streaming file and the remote address are missing, so the pathway ends in
			// State.Error.
			Bundle _missing = NewBundle("missing", Bundle.LoadPathway.StreamingRemote, BundleManager.Scope.Scene, null, "none.bundle", "http://cdn.invalid/none");
			Assert.False(Poll(_missing));
			Assert.Equal(Bundle.State.Error, _missing.state);

			// A table without any = line fails, as does a Resources path that was never
			// registered.
			Engine.RegisterResource("Bundles/broken", new TextAsset("no table here"));
			Assert.False(Poll(NewBundle("broken", Bundle.LoadPathway.Resource, BundleManager.Scope.Scene, null, "Bundles/broken")));
			Assert.False(Poll(NewBundle("absent", Bundle.LoadPathway.Resource, BundleManager.Scope.Scene, null, "Bundles/absent")));
		}
	}
}
