/*
 * Builds the Global prefab and registers it with the engine, along with English and French
 * localization assets and three jelly atlas textures. Register_Global creates the prefab, attaches
 * Global with its build variables, and fills its startUp list from the helper builders below. Each
 * builder makes one named object and configures its component in code: game data (jellies, kitchen
 * food, twelve levels), localizer, audio, global dialogs, quality and platform services. The
 * French language is derived from the English one, so English must be built first. Level titles
 * and food type names feed both the game data and the string tables.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BrivoMex.Data;
using BrivoMex.Platforms;
using CymeLio;
using CymeLio.Dialogs;
using CymeLio.Localization;
using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// Resources "Global" (the Global prefab and its start-up prefabs), "Localization/English" and
	/// "Localization/French", and the jelly atlases "Textures/Jellies@4x", "@2x" and "@1x".
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>
		/// Stored as the BUILD NUMBER build variable; BUNDLE_ID is also the BUNDLE ID variable and
		/// is appended to two of the marketplace addresses in PlatformsPrefab.
		/// </summary>
		public const string BUILD_NUMBER = "1.0.0";
		public const string BUNDLE_ID = "com.gamestudio.brivomex";
		/// <summary>
		/// Sets how many DataLevel entries DataPrefab creates and how many "LEVEL n TITLE" strings
		/// English adds; LEVEL_TITLES must hold at least this many names or English throws
		/// IndexOutOfRangeException.
		/// </summary>
		public const int LEVELS = 12;
		/// <summary>The level (list index) locked behind STAR_LOCK stars.</summary>
		public const int STAR_LOCKED_LEVEL = 4;
		/// <summary>
		/// Stars needed to open level STAR_LOCKED_LEVEL; with index 4 that is the fifth level,
		/// "LEVEL 5", titled "Brain Power". Every other level gets a lock of zero.
		/// </summary>
		public const int STAR_LOCK = 4;

		/// <summary>
		/// Indexed by level position: entry i becomes the English string for key "LEVEL i+1 TITLE".
		/// </summary>
		static readonly string[] LEVEL_TITLES =
		{
			"First Wobble", "Upside Down", "Push Over", "Sticky Start", "Brain Power", "Bloated",
			"Bubble Trouble", "Brute Force", "Loop the Loop", "Pastry Run", "Gravity Well", "Home Stretch"
		};

		static void Register_Global()
		{
			GameObject _global = Prefab(Global.RESOURCE_PREFAB);
			Global _component = _global.AddComponent<Global>();
			_component.settings = new GlobalBuildSettings();
			// Keys are written with spaces, and code reading these variables must use the same
			// text.
			Variable(_component.settings, "BUILD NUMBER", BUILD_NUMBER);
			Variable(_component.settings, "PLATFORM TAG", "android");
			Variable(_component.settings, "BUNDLE ID", BUNDLE_ID);
			// The startUp list holds one object per subsystem, each built by the helpers below;
			// the Analytics and Notifications entries carry only their manager component, with its
			// fields left at their defaults.
			_component.startUp = new[]
			{
				Prefab("Game", typeof(Game)),
				DataPrefab(),
				LocalizerPrefab(),
				AudioPrefab(),
				DialogsPrefab(),
				QualityPrefab(),
				PlatformsPrefab(),
				Prefab("Analytics", typeof(AnalyticsManager)),
				Prefab("Notifications", typeof(NotificationManager))
			};
			// Registered under Global.RESOURCE_PREFAB, the same name the prefab was built with, so
			// code loading that resource gets this object.
			Engine.RegisterResource(Global.RESOURCE_PREFAB, _global);
			// English is built first because French copies its key list, which gives French one
			// entry for every English key.
			LocalizerLanguage _english = English();
			Engine.RegisterResource("Localization/English", _english);
			Engine.RegisterResource("Localization/French", French(_english));
		}

		static GameObject Prefab(string name, System.Type component)
		{
			GameObject _go = Prefab(name);
			_go.AddComponent(component);
			return _go;
		}

		static void Variable(GlobalBuildSettings settings, string key, string value)
		{
			// Appends without checking for an existing key, so calling it twice with one key
			// leaves two entries.
			settings.variables.Add(new GlobalBuildSettings.Variable { key = key, value = value });
		}

		//--------------------------------------
		// DATA
		//--------------------------------------

		static GameObject DataPrefab()
		{
			GameObject _go = Prefab("Data");
			DataManager _data = _go.AddComponent<DataManager>();

			// Only Brute is strong: JellyData sets both canPush and canLift from the one flag.
			_data.jellies = new DataJellies { jellies = new[] {
				JellyData(Jelly.Type.Bianca, new Color(1f, 1f, 1f, 1f), false),
				JellyData(Jelly.Type.Bloat, new Color(1f, 0.55f, 0.1f, 1f), false),
				JellyData(Jelly.Type.Brain, new Color(0.9f, 0.3f, 0.7f, 1f), false),
				JellyData(Jelly.Type.Brawn, new Color(0.2f, 0.8f, 0.2f, 1f), false),
				JellyData(Jelly.Type.Bubbles, new Color(0.3f, 0.7f, 1f, 1f), false),
				JellyData(Jelly.Type.Brute, new Color(0.9f, 0.15f, 0.15f, 1f), true) } };

			// Every food of the kitchen, its reward alternating two undos and one life.
			_data.kitchen = new DataKitchen { food = new List<DataFood>() };
			// Walks the enum by integer step from ProtonPie to BlackDoughnutHoles, so every value
			// in that numeric range becomes a food in enum order. That list order fixes each
			// item's slot in the kitchen grid, five to a row.
			for (DataFood.Type _type = DataFood.Type.ProtonPie; _type <= DataFood.Type.BlackDoughnutHoles; _type++)
			{
				// The parity of the enum's integer value chooses the reward: an even value gives 2
				// undos and an odd one 1 life. The reward therefore depends on the numeric value,
				// not on the item's place in the list.
				bool _undos = ((int)_type % 2) == 0;
				_data.kitchen.food.Add(new DataFood { type = _type, reward = new DataReward { type = _undos ? DataReward.Type.Undos : DataReward.Type.Lives, value = _undos ? 2 : 1 } });
			}

			// Chapter 0: "LEVEL n" in scene "Play_Level_n", its index the list position.
			_data.levels = new DataLevels { levels = new List<DataLevel>() };
			for (int _i = 0; _i < LEVELS; _i++)
			{
				// Scene and display names count from 1 while index counts from 0: for _i = 4 the
				// level is "Play_Level_5", named "LEVEL 5", with index 4 and a star lock of 4.
				DataLevel _level = new DataLevel("Play_Level_" + (_i + 1));
				_level.name = "LEVEL " + (_i + 1);
				_level.index = _i;
				_level.chapter = 0;
				// Every level starts with the same 5 undos.
				_level.undos = 5;
				_level.starLock = (_i == STAR_LOCKED_LEVEL) ? STAR_LOCK : 0;
				_data.levels.levels.Add(_level);
			}
			return _go;
		}

		static DataJelly JellyData(Jelly.Type type, Color color, bool strong)
		{
			// The name is the enum's text, so the Bianca entry is named "Bianca".
			return new DataJelly { name = type.ToString(), type = type, color = color, canPush = strong, canLift = strong };
		}

		//--------------------------------------
		// AUDIO, QUALITY, PLATFORMS
		//--------------------------------------

		static GameObject AudioPrefab()
		{
			GameObject _go = Prefab("Audio");
			GlobalAudio _audio = _go.AddComponent<GlobalAudio>();
			// The music clip takes the music channel's name as its clip name. Its volume is then
			// set to a range of 0.8 to 1.
			_audio.channels = new[] { new AudioChannel { name = GlobalAudio.CHANNEL_MUSIC }, new AudioChannel { name = GlobalAudio.CHANNEL_SFX } };
			AudioPlayerClip _music = Sound(GlobalAudio.CHANNEL_MUSIC, 90f, true);
			_music.volume = new Range(0.8f, 1f);
			// Clip names come partly from GlobalAudio constants and partly from literal strings
			// such as "COLLECT" and "GET 0"; code that plays them must use the same text.
			_audio.clips = new[]
			{
				_music, Sound(GlobalAudio.CLIP_CLICK, 0.1f), Sound(GlobalAudio.CLIP_PANEL, 0.3f), Sound(GlobalAudio.CLIP_PANEL_CLOSE, 0.3f),
				Sound(GlobalAudio.CLIP_LEVEL, 0.6f), Sound("COLLECT", 0.4f), Sound("COLLECT SPECIAL", 0.8f), Sound("GET 0", 0.5f), Sound("GET 1", 0.5f)
			};
			return _go;
		}

		/// <summary>
		/// The quality manager, then the shared jelly material given the atlas of the chosen level (the
		/// textures named by the 2D Toolkit platform each level picks).
		/// </summary>
		static GameObject QualityPrefab()
		{
			GameObject _go = Prefab("Quality");
			// Best first; QualityManager takes the first whose minScreenSize fits the screen's shorter side.
			QualityManager.Profile[] _profiles = { Quality(0, "high", 1440), Quality(1, "medium", 720), Quality(2, "low", 0) };
			_go.AddComponent<GlobalQualityManager>().profiles = _profiles;
			// One material is shared by all three entries, and only its _MainTex texture changes
			// with the chosen quality.
			Material _jellies = new Material(Shader.Find("Unlit/Transparent"));
			_jellies.name = "Jellies";
			SolsaVoQualityManageMaterials _materials = _go.AddComponent<SolsaVoQualityManageMaterials>();
			_materials.materials = new List<SolsaVoQualityManageMaterial>();
			// Scales line up with _profiles by index, so the two arrays must have the same length.
			// Entry i gets a square texture of 1024 >> i pixels: 1024 for high, 512 for medium and
			// 256 for low. A screen whose shorter side is 1080 falls below 1440 but fits 720, so
			// it gets medium and the @2x atlas.
			string[] _scales = { "4x", "2x", "1x" };
			for (int _i = 0; _i < _profiles.Length; _i++)
			{
				string _path = "Textures/Jellies@" + _scales[_i];
				// Each atlas is registered under the same path that its material entry names, so
				// the quality component can load it by that path.
				Engine.RegisterResource(_path, Texture(_path, 1024 >> _i, 1024 >> _i));
				_materials.materials.Add(new SolsaVoQualityManageMaterial { quality = _profiles[_i].quality, sharedMaterial = _jellies, shaderSlot = "_MainTex", textureResourcePath = _path });
			}
			return _go;
		}

		static QualityManager.Profile Quality(int index, string name, int minScreenSize)
		{
			return new QualityManager.Profile { quality = new QualityType { index = index, name = name }, minScreenSize = minScreenSize };
		}

		static GameObject PlatformsPrefab()
		{
			GameObject _go = Prefab("Platforms");
			PlatformServices _platforms = _go.AddComponent<PlatformServices>();
			// Each marketplace entry pairs a platform with its store address; two of the three are
			// built from BUNDLE_ID.
			_platforms.marketplaceURLs = new List<PlatformProperty>
			{
				new PlatformProperty(Platform.GooglePlay, "https://play.google.com/store/apps/details?id=" + BUNDLE_ID),
				new PlatformProperty(Platform.AppleAppStore, "https://apps.apple.com/app/brivomex"),
				new PlatformProperty(Platform.AmazonAppStore, "amzn://apps/android?p=" + BUNDLE_ID)
			};
			// A single main leaderboard is defined, and it maps to an ID for one platform only;
			// the other platforms have no entry in it.
			PlatformServices.DataLeaderboard _board = new PlatformServices.DataLeaderboard { uid = PlatformServices.LEADERBOARD_MAIN };
			_board.platforms.Add(new PlatformServices.DataLeaderboardPlatform { platform = Platform.GooglePlay, leaderboardID = "GOOGLE_LEADERBOARD_ID_PROGRESSION" });
			_platforms.leaderboards = new List<PlatformServices.DataLeaderboard> { _board };
			return _go;
		}

		//--------------------------------------
		// GLOBAL DIALOGS
		//--------------------------------------

		/// <summary>
		/// The persistent dialog manager with its own camera in front of every scene camera. Its dialogs may
		/// open over a paused game, so they step their clips on unscaled time, and pause nothing themselves.
		/// </summary>
		static GameObject DialogsPrefab()
		{
			GameObject _go = Prefab("Dialogs");
			Camera _camera = _go.AddComponent<Camera>();
			_camera.orthographic = true;
			_camera.orthographicSize = UI_SIZE;
			// Depth 10 draws this camera after scene cameras of lower depth, and clearing only the
			// depth buffer keeps what those cameras drew behind the dialogs.
			_camera.depth = 10f;
			_camera.clearFlags = CameraClearFlags.Depth;

			// Each dialog is built under its own GlobalReference uid, and this array order is the
			// order handed to the manager.
			Dialog[] _dialogs = { Loading(), Settings(), Credits(), Message(), Confirm(), Share(), Notify() };
			foreach (Dialog _dialog in _dialogs)
			{
				_dialog.pause = false;
				_dialog.ignoreTimeScale = true;
			}

			GlobalDialogs _manager = Dialogs<GlobalDialogs>(_go, _camera, _dialogs);
			_manager.global = true;
			_manager.eventOpen = GlobalReference.DIALOGS_OPEN;
			_manager.eventClose = GlobalReference.DIALOGS_CLOSE;
			return _go;
		}

		static Dialog Loading()
		{
			GlobalDialog_Loading _dialog = Dialog<GlobalDialog_Loading>("Loading", GlobalReference.DIALOGS_LOADING);
			_dialog.percent = Text("Percent", _dialog.transform, "LOADING...", 0f, -200f);
			_dialog.bar = Add<tk2dTiledSprite>("Bar", _dialog.transform, 0f, -260f);
			_dialog.bar.dimensions = new Vector2(1200f, 24f);
			return _dialog;
		}

		static Dialog Settings()
		{
			GlobalDialog_Settings _dialog = Dialog<GlobalDialog_Settings>("Settings", GlobalReference.DIALOGS_SETTINGS);
			Transform _t = _dialog.transform;
			// The title is given the key "SETTINGS TITLE", which both language tables define.
			Label("Title", _t, "SETTINGS TITLE", 0f, 280f);
			_dialog.version = Text("Version", _t, string.Empty, 0f, -300f);
			// The music slider sits at the screen's centre, so "swipe DX 0" drags it.
			_dialog.sliderMusic = Button<InputColliderTouchSlider>("Music", _t, 0f, 0f, 400f, 60f);
			_dialog.sliderMusicBar = Add<tk2dSlicedSprite>("MusicBar", _t, 0f, 0f);
			_dialog.sliderMusicBar.dimensions = new Vector2(400f, 40f);
			_dialog.sliderFX = Button<InputColliderTouchSlider>("FX", _t, 0f, -100f, 400f, 60f);
			_dialog.sliderFXBar = Add<tk2dSlicedSprite>("FXBar", _t, 0f, -100f);
			_dialog.sliderFXBar.dimensions = new Vector2(400f, 40f);
			// Close sits at the top right at 80 by 80. The four lower buttons are spaced 220 apart
			// along y = -200 and get no explicit size.
			_dialog.buttonClose = Button<GameUIButtonScale>("Close", _t, 440f, 260f, 80f, 80f);
			_dialog.buttonCredits = Button<GameUIButtonScale>("Credits", _t, -300f, -200f);
			_dialog.buttonReset = Button<GameUIButtonScale>("Reset", _t, -80f, -200f);
			_dialog.buttonResetTutorials = Button<GameUIButtonScale>("ResetTutorials", _t, 140f, -200f);
			_dialog.buttonSupport = Button<GameUIButtonScale>("Support", _t, 360f, -200f);
			return _dialog;
		}

		static Dialog Credits()
		{
			GlobalDialog_Credits _dialog = Dialog<GlobalDialog_Credits>("Credits", GlobalReference.DIALOGS_CREDITS);
			Label("Title", _dialog.transform, "CREDITS TITLE", 0f, 280f);
			Label("Text", _dialog.transform, "CREDITS TEXT", 0f, 0f);
			_dialog.buttonClose = Button<GameUIButtonScale>("Close", _dialog.transform, 440f, 260f, 80f, 80f);
			return _dialog;
		}

		static Dialog Message()
		{
			GlobalDialog_Message _dialog = Dialog<GlobalDialog_Message>("Message", GlobalReference.DIALOGS_MESSAGE);
			_dialog.textTitle = Text("Title", _dialog.transform, string.Empty, 0f, 200f);
			_dialog.textMessage = Text("Message", _dialog.transform, string.Empty, 0f, 40f);
			// Message, Confirm, Share and Notify use plain touch buttons, while Settings and
			// Credits use scaling buttons.
			_dialog.buttonClose = Button<InputColliderTouchButton>("Close", _dialog.transform, 0f, -200f);
			return _dialog;
		}

		static Dialog Confirm()
		{
			GlobalDialog_Confirm _dialog = Dialog<GlobalDialog_Confirm>("Confirm", GlobalReference.DIALOGS_CONFIRM);
			_dialog.textTitle = Text("Title", _dialog.transform, string.Empty, 0f, 200f);
			_dialog.textMessage = Text("Message", _dialog.transform, string.Empty, 0f, 40f);
			_dialog.buttonYes = Button<InputColliderTouchButton>("Yes", _dialog.transform, -150f, -200f);
			_dialog.buttonNo = Button<InputColliderTouchButton>("No", _dialog.transform, 150f, -200f);
			return _dialog;
		}

		static Dialog Share()
		{
			GlobalDialog_Share _dialog = Dialog<GlobalDialog_Share>("Share", GlobalReference.DIALOGS_SHARE);
			Label("Title", _dialog.transform, "SHARE TITLE", 0f, 200f);
			_dialog.buttonFacebook = Button<InputColliderTouchButton>("Facebook", _dialog.transform, -250f, 0f);
			_dialog.buttonTwitter = Button<InputColliderTouchButton>("Twitter", _dialog.transform, 0f, 0f);
			_dialog.buttonRate = Button<InputColliderTouchButton>("Rate", _dialog.transform, 250f, 0f);
			_dialog.buttonClose = Button<InputColliderTouchButton>("Close", _dialog.transform, 440f, 260f, 80f, 80f);
			return _dialog;
		}

		static Dialog Notify()
		{
			GlobalDialog_Notifications _dialog = Dialog<GlobalDialog_Notifications>("Notify", GlobalReference.DIALOGS_NOTIFY);
			Label("Title", _dialog.transform, "NOTIFY TITLE", 0f, 200f);
			_dialog.buttonNotify = Button<InputColliderTouchButton>("Notify", _dialog.transform, 0f, -100f);
			_dialog.buttonClose = Button<InputColliderTouchButton>("Close", _dialog.transform, 440f, 260f, 80f, 80f);
			return _dialog;
		}

		//--------------------------------------
		// LANGUAGE
		//--------------------------------------

		static GameObject LocalizerPrefab()
		{
			GameObject _go = Prefab("Localizer");
			Localizer _localizer = _go.AddComponent<Localizer>();
			// Display names are given per language; the French name matches the LANGUAGE_NAME
			// value in the French table.
			_localizer.supportedLanguages.Add(new Localizer.LanguageHeader(SystemLanguage.English, "English"));
			_localizer.supportedLanguages.Add(new Localizer.LanguageHeader(SystemLanguage.French, "Français"));
			return _go;
		}

		/// <summary>The menu texts translated; the rest still in English, awaiting translation.</summary>
		static LocalizerLanguage French(LocalizerLanguage english)
		{
			// Only these keys differ from English; a key listed here that English lacks is never
			// added.
			Dictionary<string, string> _translated = new Dictionary<string, string>
			{
				{ "LANGUAGE_NAME", "Français" },
				{ "SETTINGS TITLE", "RÉGLAGES" },
				{ "CREDITS TITLE", "CRÉDITS" },
				{ "SHARE TITLE", "TU AIMES BRIVOMEX ?" },
				{ "NOTIFY TITLE", "SOIS PRÉVENU DES NOUVEAUX NIVEAUX" }
			};
			LocalizerLanguage _french = ScriptableObject.CreateInstance<LocalizerLanguage>();
			_french.name = "French";
			_french.language = SystemLanguage.French;
			// Every English key is copied in English order, taking the translated value when there
			// is one, so both tables hold the same keys.
			foreach (LocalizerLanguage.LanguageKeyPair _pair in english.strings)
			{
				string _value;
				_french.strings.Add(new LocalizerLanguage.LanguageKeyPair(_pair.key, _translated.TryGetValue(_pair.key, out _value) ? _value : _pair.value));
			}
			return _french;
		}

		static LocalizerLanguage English()
		{
			LocalizerLanguage _english = ScriptableObject.CreateInstance<LocalizerLanguage>();
			_english.name = "English";
			_english.language = SystemLanguage.English;
			// Adding a duplicate key throws, both in this initializer and in the later Add calls,
			// so a level or food key that collides with a listed key fails during registration.
			Dictionary<string, string> _keys = new Dictionary<string, string>
			{
				{ "LANGUAGE_NAME", "English" },
				{ "SETTINGS TITLE", "SETTINGS" },
				{ "CREDITS TITLE", "CREDITS" },
				{ "CREDITS TEXT", "BrivoMex, a game by Game Studio" },
				{ "SHARE TITLE", "ENJOYING BRIVOMEX?" },
				{ "NOTIFY TITLE", "GET NOTIFIED OF NEW LEVELS" },
				{ "SHARE TWITTER", "I'm rolling jellies through space in BrivoMex!" },
				{ "KITCHEN ITEM LOCKED TITLE", "NOT YET!" },
				{ "KITCHEN ITEM LOCKED MESSAGE", "Collect this food in a level to cook it." },
				{ "KITCHEN EARNED", "YOU EARNED" },
				{ "REWARD UNDOS", "UNDOS" },
				{ "REWARD LIVES", "LIVES" },
				{ "PLAY EXIT NOT ENOUGH 0", "Not without a star!" },
				{ "PLAY EXIT NOT ENOUGH 1", "I need a pastry first." },
				{ "PLAY EXIT NOT ENOUGH 2", "Hungry... find me a star." },
				{ "PLAY EXIT NOT ENOUGH 3", "No stars, no home." },
				{ "PLAY EXIT TREASURE 0", "We left something behind!" },
				{ "PLAY EXIT TREASURE 1", "Bring the treasure home too." },
				{ "PLAY EXIT TREASURE 2", "Not without the treasure." },
				{ "LEVEL 0 SPEECH 2", "Swipe with two fingers to turn the world." },
				{ "LEVEL 43 SPEECH 4", "Tap the computer to think." }
			};
			// Titles use the 1-based level number: LEVEL_TITLES[0] becomes "LEVEL 1 TITLE" with
			// the value "First Wobble".
			for (int _i = 0; _i < LEVELS; _i++) _keys.Add("LEVEL " + (_i + 1) + " TITLE", LEVEL_TITLES[_i]);
			for (DataFood.Type _type = DataFood.Type.ProtonPie; _type <= DataFood.Type.BlackDoughnutHoles; _type++)
			{
				// The regex inserts a space wherever a lowercase letter is followed by an
				// uppercase one. For example, "ProtonPie" gives "Proton Pie", stored under "FOOD
				// TITLE PROTONPIE" with the description "A proton pie, cooked in the galaxy's
				// finest kitchen."
				string _name = Regex.Replace(_type.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
				_keys.Add("FOOD TITLE " + _type.ToString().ToUpper(), _name);
				_keys.Add("FOOD DESCRIPTION " + _type.ToString().ToUpper(), "A " + _name.ToLower() + ", cooked in the galaxy's finest kitchen.");
			}
			// The dictionary is copied into the asset's string list in its enumeration order.
			foreach (KeyValuePair<string, string> _pair in _keys) _english.strings.Add(new LocalizerLanguage.LanguageKeyPair(_pair.Key, _pair.Value));
			return _english;
		}
	}
}
