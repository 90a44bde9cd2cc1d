// Stand-in for UnityEngine.TextAsset, AssetBundle (and its requests), WWW and WWWForm: local files only, there is no network.
// Bundle format (this stand-in's own): the bundle's bytes are UTF-8 lines "assetName=resourcePath", one asset a line.
// Asset names are kept lower-case, as Unity reports them (e.g. "assets/levels/level_1.prefab=Levels/Level_1"), and
// an asset loads as Resources.Load(resourcePath). Blank lines are skipped; a line without '=' makes the bytes no bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private byte[] m_Bytes;

		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }

		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
	}

	public class AssetBundle : Object
	{
		private List<string> m_Names = new List<string>();
		private List<string> m_Paths = new List<string>();

		private AssetBundle()
		{
		}

		// Reads the bundle format above; null when the bytes are no bundle.
		internal static AssetBundle FromBytes(byte[] bytes)
		{
			if (bytes == null) return null;
			AssetBundle _bundle = new AssetBundle();
			foreach (string _raw in Encoding.UTF8.GetString(bytes).Split('\n'))
			{
				string _line = _raw.Trim();
				if (_line.Length == 0) continue;
				int _eq = _line.IndexOf('=');
				if (_eq <= 0) return null;
				_bundle.m_Names.Add(_line.Substring(0, _eq).Trim().ToLowerInvariant());
				_bundle.m_Paths.Add(_line.Substring(_eq + 1).Trim());
			}
			return _bundle;
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			return new AssetBundleCreateRequest(FromBytes(binary));
		}

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) return null;
			AssetBundle _bundle = FromBytes(File.ReadAllBytes(path));
			if (_bundle != null) _bundle.name = Path.GetFileName(path);
			return _bundle;
		}

		// An asset is found by its full name or by its file name without extension, ignoring case.
		private int Find(string name)
		{
			string _n = name.ToLowerInvariant();
			for (int i = 0; i < m_Names.Count; i++)
			{
				if (m_Names[i] == _n || Path.GetFileNameWithoutExtension(m_Names[i]) == _n) return i;
			}
			return -1;
		}

		public bool Contains(string name) { return Find(name) >= 0; }

		public string[] GetAllAssetNames() { return m_Names.ToArray(); }

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

		public Object LoadAsset(string name, Type type)
		{
			int _i = Find(name);
			if (_i < 0) return null;
			Object _asset = Resources.Load(m_Paths[_i]);
			return type.IsInstanceOfType(_asset) ? _asset : null;
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			return new AssetBundleRequest(LoadAsset(name, type));
		}

		// Forgets the asset table. The assets themselves belong to Resources, so they stay loaded either way.
		public void Unload(bool unloadAllLoadedObjects)
		{
			m_Names.Clear();
			m_Paths.Clear();
		}
	}

	// Bundles load at once: a request is done when it is made.
	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest(AssetBundle bundle)
		{
			assetBundle = bundle;
			isDone = true;
			progress = 1f;
		}

		public AssetBundle assetBundle { get; private set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset)
		{
			this.asset = asset;
			isDone = true;
			progress = 1f;
		}

		public Object asset { get; private set; }
	}

	public class WWWForm
	{
		private List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}
	}

	// A request finishes in its constructor: "file://" URLs and plain paths read the local file (a query
	// string is dropped), any other URL fails with an error.
	public class WWW : IDisposable
	{
		private const int WAV_HEADER = 44;

		private byte[] m_Bytes;
		private AssetBundle m_Bundle;
		private string m_Path;

		public WWW(string url)
		{
			this.url = url;
			m_Path = url;
			int _q = m_Path.IndexOf('?');
			if (_q >= 0) m_Path = m_Path.Substring(0, _q);
			if (m_Path.StartsWith("file://")) m_Path = m_Path.Substring("file://".Length);

			if (m_Path.Contains("://")) error = "No network here: " + url;
			else if (!File.Exists(m_Path)) error = "Couldn't open file " + m_Path;
			else m_Bytes = File.ReadAllBytes(m_Path);
		}

		// The form would be posted; the request itself goes as above.
		public WWW(string url, WWWForm form) : this(url)
		{
		}

		// Read straight from the file: there is no cache to keep versions in.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s);
		}

		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }

		public AssetBundle assetBundle
		{
			get
			{
				if (m_Bundle == null) m_Bundle = AssetBundle.FromBytes(m_Bytes);
				return m_Bundle;
			}
		}

		// Decodes a 16-bit PCM WAV file with the plain 44-byte header (as AudioHelper writes it); null when the bytes
		// hold no such file (other formats cannot be decoded here).
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
		{
			if (m_Bytes == null || m_Bytes.Length < WAV_HEADER || Encoding.ASCII.GetString(m_Bytes, 0, 4) != "RIFF") return null;
			int _channels = BitConverter.ToUInt16(m_Bytes, 22);
			int _frequency = BitConverter.ToInt32(m_Bytes, 24);
			int _count = Math.Min(BitConverter.ToInt32(m_Bytes, 40), m_Bytes.Length - WAV_HEADER) / 2;
			float[] _data = new float[_count];
			for (int i = 0; i < _count; i++)
			{
				_data[i] = BitConverter.ToInt16(m_Bytes, WAV_HEADER + i * 2) / (float)short.MaxValue;
			}
			AudioClip _clip = AudioClip.Create(Path.GetFileNameWithoutExtension(m_Path), _count / _channels, _channels, _frequency, stream);
			_clip.SetData(_data, 0);
			return _clip;
		}

		public void Dispose()
		{
			m_Bytes = null;
		}
	}
}
