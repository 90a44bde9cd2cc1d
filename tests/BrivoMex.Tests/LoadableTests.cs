/*
 * Covers the loadable manifest's text format and the LoadableManager that resolves ids to assets.
 * Manager registers a manifest as a resource, then builds a QualityManager with three screen-size
 * profiles and a LoadableManager reading from the Loadables resource folder. The tests then query
 * it through Get, GetAsync, OverWriteManifest and server-path selection. Assets, bundles and
 * prefabs are resources registered on Engine, so each test sets up exactly what its lookups
 * expect.
 */
using System.Collections.Generic;
using System.IO;
using CymeLio;
using CymeLio.Bundles;
using CymeLio.Loadable;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	public class LoadableTests : EngineTest
	{
		/// <summary>
		/// A version line, a bundle line, then one line per item, with colon-separated fields and
		/// comma-separated tags. The tests expect hero to carry the ui and big tags, crate the
		/// props tag and the props bundle, and props to be multi-resolution at version 2.
		/// </summary>
		const string MANIFEST = "3\nprops,2\nhero:0:1:ui,big::png\nlogo:0:0:ui:g2:png\ncrate:1:1:props:guid1:prefab:props";

		static QualityType Quality(int pIndex, string pName) { return new QualityType { index = pIndex, name = pName }; }

		static LoadableManager Manager(string pManifest)
		{
			// Registered before Build so the manifest is already present when the manager starts.
			Engine.RegisterResource("Loadables/" + LoadableManifest.NAME, new TextAsset(pManifest));
			LoadableManager _manager = null;
			Engine.Build(() =>
			{
				QualityManager _quality = new GameObject("quality").AddComponent<QualityManager>();
				// Profiles run from largest to smallest minimum screen size. The manager test
				// expects High to be picked for this engine's screen, yielding the hero.High
				// texture and the props.high bundle file.
				_quality.profiles = new[]
				{
					new QualityManager.Profile { quality = Quality(0, "High"), minScreenSize = 720 },
					new QualityManager.Profile { quality = Quality(1, "Medium"), minScreenSize = 480 },
					new QualityManager.Profile { quality = Quality(2, "Low"), minScreenSize = 0 }
				};
				_manager = new GameObject("loadables").AddComponent<LoadableManager>();
				_manager.pathInResources = "Loadables";
			});
			return _manager;
		}

		[Fact]
		public void ManifestTextRoundTripsAndAnswersTagQueries()
		{
			LoadableManifest _manifest = LoadableManifest.Parse(MANIFEST);
			Assert.Equal(3, _manifest.version);
			// Writing the parsed manifest back gives the exact input text, so the format
			// round-trips.
			Assert.Equal(MANIFEST, _manifest.ToString());
			LoadableManifestItem _crate = _manifest.items[2];
			Assert.Equal(LoadableManifestItem.Location.Bundle, _crate.location);
			Assert.Equal("props", _crate.bundle);
			Assert.Equal("guid1", _crate.assetGUID);
			Assert.Equal("prefab", _crate.outputExtension);
			Assert.True(_manifest.bundles[0].multires);
			Assert.Equal(2, _manifest.bundles[0].version);

			Assert.Equal(new[] { "hero" }, Uids(_manifest.GetFromTags(new[] { "ui", "big" }, LoadableManifest.TagQueryType.All)));
			Assert.Equal(new[] { "hero", "crate" }, Uids(_manifest.GetFromTags(new[] { "big", "props" }, LoadableManifest.TagQueryType.Any)));
			// With no tags, All matches every item (all three) and Any matches none.
			Assert.Equal(3, _manifest.GetFromTags(new string[0], LoadableManifest.TagQueryType.All).Length);
			Assert.Empty(_manifest.GetFromTags(new string[0], LoadableManifest.TagQueryType.Any));
		}

		[Fact]
		public void ManifestParseSortsItemsKeepsMetasOfLiveBundlesOnlyAndSkipsBadLines()
		{
			Assert.Null(LoadableManifest.Parse(null));
			// A first line that is not a number gives version 0, and the malformed item line is
			// dropped.
			LoadableManifest _junk = LoadableManifest.Parse("not a version\nx\nhero:0:0:::");
			Assert.Equal(0, _junk.version);
			Assert.Empty(_junk.items);

			LoadableManifest _manifest = LoadableManifest.Parse("7\ngone,9:props,4\nzed:1:0:::prefab:props\nshort:0\n\nbox:1:0:::prefab:crates\nhero:0:0:::png\n");
			// Items are ordered by location, then by uid (hero, box, zed). The short and blank
			// lines are skipped. Bundle gone, which no item uses, is dropped; crates appears at
			// version 0 and props keeps version 4.
			Assert.Equal("7\ncrates,0:props,4\nhero:0:0:::png\nbox:1:0:::prefab:crates\nzed:1:0:::prefab:props", _manifest.ToString());
			Assert.Equal("7\n", LoadableManifest.Parse("7\n").ToString());
		}

		static string[] Uids(LoadableManifestItem[] pItems)
		{
			List<string> _uids = new List<string>();
			foreach (LoadableManifestItem _item in pItems) _uids.Add(_item.uid);
			return _uids.ToArray();
		}

		[Fact]
		public void ManagerLoadsQualityVariantsAndBundleAssetsAndMultiResTexture()
		{
			Texture2D _high = new Texture2D(64, 64), _low = new Texture2D(16, 16), _logo = new Texture2D(8, 8);
			Engine.RegisterResource("Loadables/hero.High", _high);
			Engine.RegisterResource("Loadables/hero.Low", _low);
			Engine.RegisterResource("Loadables/logo", _logo);
			GameObject _crate = Engine.Prefab(new GameObject("Crate"));
			Engine.RegisterResource("Props/Crate", _crate);
			// The bundle's text maps an asset path to the resource that backs it.
			Engine.RegisterResource("Bundles/props", new TextAsset("assets/props/crate.prefab=Props/Crate"));
			BundleManager.Flush();
			Bundle _bundle = new Bundle { name = "props", paths = new[] { "Bundles/props" } };
			// The bundle is loaded, marked loaded and added before the manager is built, so crate
			// resolves through it.
			_bundle.Load();
			_bundle.Loaded();
			BundleManager.Add(_bundle);
			LoadableManager _manager = Manager(MANIFEST);

			Assert.Same(_high, _manager.Get<Texture2D>("hero"));
			Assert.Equal("props.high", _manager.manifest.bundles[0].fileName);
			Assert.Same(_logo, _manager.Get<Texture>("logo"));
			Assert.Same(_crate, _manager.Get<GameObject>("crate"));
			Assert.Null(_manager.Get<Texture>("nothing"));

			List<Object> _async = new List<Object>();
			// GetAsync does not deliver during the call; after one engine step both results arrive
			// in request order.
			_manager.GetAsync<Texture2D>("logo", _o => _async.Add(_o));
			_manager.GetAsync<GameObject>("crate", _o => _async.Add(_o));
			Assert.Empty(_async);
			MeshRenderer _renderer = null;
			Material _shared = new Material(Shader.Find("Diffuse"));
			Engine.Build(() =>
			{
				_renderer = new GameObject("quad").AddComponent<MeshRenderer>();
				_renderer.sharedMaterial = _shared;
				// The component gives the renderer hero's quality variant but leaves the shared
				// material without a texture, so the texture lands on a separate material
				// instance.
				_renderer.gameObject.AddComponent<LoadableMultiResMeshTexture>().loadableID = "hero";
			});
			Engine.Step(0.02f);
			Assert.Equal(new Object[] { _logo, _crate }, _async);
			Assert.Same(_high, _renderer.sharedMaterial.mainTexture);
			Assert.Null(_shared.mainTexture);

			_bundle.Flush();
			// After the bundle is flushed, crate no longer resolves.
			Assert.Null(_manager.Get<GameObject>("crate"));
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void ManagerTakesTheNewerManifestOnlyAndPicksTheServerPathOfItsPlatform()
		{
			LoadableManager _manager;
			string _saved = Path.Combine(Application.persistentDataPath, "loadables.dat");
			// A saved manifest at version 5 outranks the built-in version 3, so the manager starts
			// from the file.
			File.WriteAllText(_saved, "5\n\nold:0:0:::png");
			try
			{
				_manager = Manager(MANIFEST);
				Assert.Equal(5, _manager.manifest.version);
				// An equal version, a lower version and empty text all leave the current manifest
				// in place.
				_manager.OverWriteManifest("5\n\nsame:0:0:::png");
				_manager.OverWriteManifest("4\n\nolder:0:0:::png");
				_manager.OverWriteManifest("");
				Assert.Equal("old", _manager.manifest.items[0].uid);
				// Only a strictly newer version replaces it, and that version is written back to
				// the file in ToString form.
				_manager.OverWriteManifest("6\n\nnew:0:0:::png");
				Assert.Equal("new", _manager.manifest.items[0].uid);
				Assert.Equal(_manager.manifest.ToString(), File.ReadAllText(_saved));
			}
			finally
			{
				// Deleted in finally so later tests never start from this saved manifest.
				File.Delete(_saved);
			}

			GameObject _prefab = Engine.Prefab(new GameObject("Global"));
			Global _global = _prefab.AddComponent<Global>();
			// The PLATFORM TAG value selects the server path whose tag list contains it.
			_global.settings.variables.Add(new GlobalBuildSettings.Variable { key = "PLATFORM TAG", value = "android" });
			Engine.RegisterResource("Global", _prefab);
			_manager.serverPaths.Add(new LoadablePath("https://ios.invalid/", new[] { "ios" }));
			_manager.serverPaths.Add(new LoadablePath("https://android.invalid/", new[] { "amazon", "android" }));
			// No server path is chosen until Global.Init supplies the platform tag.
			Assert.Null(_manager.serverPath);
			Global.Init();
			Assert.Equal("https://android.invalid/", _manager.serverPath);
		}
	}
}
