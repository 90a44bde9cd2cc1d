/*
 * Checks the helper utilities: the run's log file, time strings and time-stamped ids, segment
 * intersection, mesh colours, layer switching, quality-driven textures and the layout scene that
 * hands over to the game scene. Each test works against the fresh engine and data folder the base
 * class sets up, so the log file lands in that folder and is deleted afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using CymeLio;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	public class HelperTests : EngineTest
	{
		[Fact]
		public void LogLocalAppendsEveryEntryToOneFileOfTheRun()
		{
			// The log keeps its file path in a static field; clearing it makes this test open a
			// new file in its own data folder rather than reuse one from an earlier test.
			typeof(LogLocal).GetField("filePath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			LogLocal.Log("first", "Boot");
			LogLocal.Log("second");

			string[] _files = Directory.GetFiles(dataPath, "Log_*.txt");
			Assert.Single(_files);
			// Each entry is a header line, its heading (an empty line when none is given), the
			// text and a blank line, all appended to the same file.
			Assert.Equal("*** LOG ***\nBoot\nfirst\n\n*** LOG ***\n\nsecond\n\n", File.ReadAllText(_files[0]));
		}

		[Fact]
		public void MathHelperWritesTimeStringsAndMakesTimeStampedIds()
		{
			string _s = null;
			// 3725 s is 1 h, 2 min and 5 s; this form does not zero-pad its fields, and its
			// separators can be passed in.
			MathHelper.SecondsToStringHHHMMSS(3725, ref _s);
			Assert.Equal("1:2:5", _s);
			MathHelper.SecondsToStringHHHMMSS(3600, ref _s, "h ", "m ", "s");
			Assert.Equal("1h 0m 0s", _s);
			// Minutes are not folded into hours, so 3725 s gives 62:05, while seconds always take
			// two digits, as 1:00 shows.
			MathHelper.SecondsToStringMMSS(3725, ref _s);
			Assert.Equal("62:05", _s);
			MathHelper.SecondsToStringMMSS(60, ref _s);
			Assert.Equal("1:00", _s);

			string _id = MathHelper.ShortUniqueID();
			string[] _parts = _id.Split('-');
			Assert.Equal(2, _parts.Length);
			// The id's first part is a hex number whose decimal digits read as a yyyyMMddHHmmssfff
			// stamp, which must fall within a minute before UTC now.
			DateTime _stamp = DateTime.ParseExact(long.Parse(_parts[0], NumberStyles.HexNumber).ToString(), "yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
			Assert.InRange((DateTime.UtcNow - _stamp).TotalSeconds, 0, 60);
			Assert.NotEqual(_id, MathHelper.ShortUniqueID());
			Assert.StartsWith(SystemInfo.deviceUniqueIdentifier + "-", MathHelper.UniqueID());

			DateTime _time = MathHelper.UNIX_EPOCH.AddSeconds(1500000000);
			Assert.Equal(1500000000, MathHelper.DateTimeToUnixTimeStamp(_time));
			// ToUniversalTime makes the check hold whatever time zone the result is given in.
			Assert.Equal(_time, MathHelper.UnixTimeStampToDateTime(1500000000).ToUniversalTime());
		}

		[Fact]
		public void LinesIntersectWithinTheirSegmentsAndRects()
		{
			Line _line = new Line(new Vector2(0f, 0f), new Vector2(2f, 0f));
			Vector2 _hit = Vector2.zero;
			// A segment that only touches the line's end point at (2, 0) still counts; one at x =
			// 3 lies past the end, and the one at y = 1 runs parallel.
			Assert.True(_line.Intersect(new Vector2(1f, -1f), new Vector2(1f, 3f), ref _hit));
			Assert.Equal(new Vector2(1f, 0f), _hit);
			Assert.True(_line.Intersect(new Vector2(2f, 0f), new Vector2(2f, 5f), ref _hit));
			Assert.False(_line.Intersect(new Vector2(3f, -1f), new Vector2(3f, 1f), ref _hit));
			Assert.False(_line.Intersect(new Vector2(0f, 1f), new Vector2(2f, 1f), ref _hit));

			// The crossing at x = 3 lies 1.5 lengths along the first segment, inside the range
			// 0..2 but outside 0..1, so the range bounds where along the first line a hit is
			// accepted.
			Assert.True(Line.Intersect(0f, 0f, 2f, 0f, 3f, -1f, 3f, 1f, new Range(0f, 2f), ref _hit));
			Assert.Equal(new Vector2(3f, 0f), _hit);
			Assert.False(Line.Intersect(0f, 0f, 2f, 0f, 3f, -1f, 3f, 1f, new Range(0f, 1f), ref _hit));

			Assert.True(_line.InRect(-1f, -1f, 1f, 1f));
			Assert.True(new Line(new Vector2(-2f, 0.5f), new Vector2(2f, 0.5f)).InRect(-1f, -1f, 1f, 1f));
			Assert.False(new Line(new Vector2(5f, 5f), new Vector2(6f, 6f)).InRect(-1f, -1f, 1f, 1f));
			// A segment crossing the rect counts even with both ends outside it; with the extra
			// 0.6 argument, one running from 1.05 to 1.5, just right of the edge at 1, counts too.
			Assert.True(Line.LineInRect(-2f, 0.5f, 2f, 0.5f, -1f, -1f, 1f, 1f));
			Assert.False(Line.LineInRect(1.05f, 0f, 3f, 0f, -1f, -1f, 1f, 1f));
			Assert.True(Line.LineInRect(1.05f, 0f, 1.5f, 0f, -1f, -1f, 1f, 1f, 0.6f));
		}

		[Fact]
		public void MeshColorLayersAndQualityTextures()
		{
			Mesh _mesh = new Mesh();
			_mesh.vertices = new Vector3[3];
			MeshHelper.SetColor(Color.red, ref _mesh);
			Assert.Equal(new[] { Color.red, Color.red, Color.red }, _mesh.colors);

			GameObject _parent = new GameObject("parent");
			new GameObject("child").transform.parent = _parent.transform;
			_parent.AddComponent<LayerSwitcher>().layer = 8;
			Assert.Equal(0, _parent.layer);
			// The switcher leaves the layer alone until a frame runs, then sets it on the object
			// and on its child.
			Engine.Step(0.02f);
			Assert.Equal(8, _parent.layer);
			Assert.Equal(8, _parent.transform.GetChild(0).gameObject.layer);

			Texture2D _low = new Texture2D(16, 16), _high = new Texture2D(64, 64);
			Engine.RegisterResource("Textures/low", _low);
			Engine.RegisterResource("Textures/high", _high);
			Material _shared = new Material(Shader.Find("Diffuse"));
			QualityType _qualityLow = new QualityType { index = 1, name = "Low" }, _qualityHigh = new QualityType { index = 0, name = "High" };
			Engine.Build(() =>
			{
				// 720 px is short of the High profile's 1080, so Low is chosen.
				new GameObject("quality").AddComponent<QualityManager>().profiles = new[]
				{
					new QualityManager.Profile { quality = _qualityHigh, minScreenSize = 1080 },
					new QualityManager.Profile { quality = _qualityLow, minScreenSize = 0 }
				};
				new GameObject("materials").AddComponent<SolsaVoQualityManageMaterials>().materials = new List<SolsaVoQualityManageMaterial>
				{
					new SolsaVoQualityManageMaterial { quality = _qualityHigh, sharedMaterial = _shared, shaderSlot = "_DetailTex", textureResourcePath = "Textures/high" },
					new SolsaVoQualityManageMaterial { quality = _qualityLow, sharedMaterial = _shared, shaderSlot = "_DetailTex", textureResourcePath = "Textures/low" }
				};
			});
			// Low's index of 1 becomes the quality setting, and the shared material takes the
			// texture registered under Low's resource path.
			Assert.Equal(1, QualityManager.instance.qualitySetting);
			Assert.Same(_low, _shared.GetTexture("_DetailTex"));
		}

		[Fact]
		public void LayoutSceneStartsGlobalAndLoadsItsScene()
		{
			GameObject _prefab = Engine.Prefab(new GameObject("Global"));
			_prefab.AddComponent<Global>();
			Engine.RegisterResource("Global", _prefab);
			Engine.RegisterScene("Layout", () =>
			{
				GameObject _layout = new GameObject("layout");
				new GameObject("placeholder").transform.parent = _layout.transform;
				_layout.AddComponent<LayoutScene>().sceneToLoad = "Game";
			});
			Engine.RegisterScene("Game", () => new GameObject("game"));

			// After 0.05 s Global exists and the layout object and its child are gone, yet Layout
			// is still the loaded level; Game follows within the next 0.3 s.
			Load("Layout", 0.05f);
			Assert.NotNull(Global.instance);
			Assert.Null(GameObject.Find("layout"));
			Assert.Null(GameObject.Find("placeholder"));
			Assert.Equal("Layout", Application.loadedLevelName);
			Engine.Run(0.3f);
			Assert.Equal("Game", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("game"));
			Assert.Same(Global.instance.gameObject, GameObject.Find("_global"));
			Assert.Empty(Engine.exceptions);
		}
	}
}
