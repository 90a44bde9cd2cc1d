// Stand-in for UnityEngine.Application, Screen, SystemInfo, QualitySettings, Handheld-free platform facts of this machine.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
		Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		/// <summary>
		/// The stack trace is always empty here; Unity fills it in as far as its stack trace
		/// settings allow.
		/// </summary>
		internal static void RaiseLog(string text, LogType type) { if (logMessageReceived != null) logMessageReceived(text, string.Empty, type); }

		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		public static string loadedLevelName { get { return Engine.activeScene; } }

		/// <summary>BRIVOMEX_DATA sets the folder of saved data (player prefs, logs); default: the user's local data folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string _path = Environment.GetEnvironmentVariable("BRIVOMEX_DATA");
				if (string.IsNullOrEmpty(_path)) _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrivoMex");
				Directory.CreateDirectory(_path);
				return _path;
			}
		}
		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

		/// <summary>The system language from the machine's culture (BRIVOMEX_LANGUAGE, a SystemLanguage name, overrides it).</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				string _name = Environment.GetEnvironmentVariable("BRIVOMEX_LANGUAGE");
				if (string.IsNullOrEmpty(_name)) _name = CultureInfo.CurrentUICulture.Parent.EnglishName;
				SystemLanguage _language;
				return Enum.TryParse(_name, true, out _language) ? _language : SystemLanguage.Unknown;
			}
		}

		/// <summary>
		/// Only logs the URL; Unity opens it with the system's default handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { Engine.quitRequested = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// These stay at 1280 by 720 and 160 dpi unless set internally; Unity reports the actual
		/// display or window.
		/// </summary>
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static float dpi { get; internal set; } = 160f;
	}

	public static class SystemInfo
	{
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (System.Security.Cryptography.SHA1 _sha = System.Security.Cryptography.SHA1.Create())
					return BitConverter.ToString(_sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName))).Replace("-", "").ToLowerInvariant();
			}
		}
	}

	public static class QualitySettings
	{
		// Best first, as the game's quality profiles number them (level 0 is tk2d "4x").
		static int level = 0;
		public static string[] names = { "High", "Medium", "Low" };
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}
}
