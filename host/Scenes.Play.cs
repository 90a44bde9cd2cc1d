using System;
using System.Globalization;
using System.Text;
using BrivoMex.Data;
using CymeLio.Dialogs;
using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// The level scenes. "Play_Level_N" holds the Play scene root, which loads the shared parts
	/// "Play_Dialogs" (INTRO, MENU, RESULTS, SAVE, FOOD) and "Play_UI" (the HUD), then
	/// "Play_Level_N_Game": the level itself, built by a LevelBuilder from the content each level
	/// file gives to Level(n, content) in its Register_Level_N.
	/// </summary>
	public static partial class Scenes
	{
		public const string SCENE_PLAY_DIALOGS = "Play_Dialogs";
		public const string SCENE_PLAY_UI = "Play_UI";

		// Prefabs shared by every level, made once per Register.
		static GameObject fallArrowPrefab;
		static GameObject splatPrefab;

		static partial void Register_Play()
		{
			fallArrowPrefab = Prefab("FallArrow");
			FallArrow _arrow = fallArrowPrefab.AddComponent<FallArrow>();
			_arrow.assetGood = Obj("Good", fallArrowPrefab.transform);
			_arrow.assetBad = Obj("Bad", fallArrowPrefab.transform);
			splatPrefab = Prefab("Splat");
			splatPrefab.AddComponent<ParticleSystem>();

			Dialog[] _dialogs = { IntroDialog(), MenuDialog(), ResultsDialog(), SaveDialog(), FoodDialog() };
			Engine.RegisterScene(SCENE_PLAY_DIALOGS, () => PlayDialogsScene(_dialogs));
			PlayUISpeech _speech = SpeechPrefab();
			Engine.RegisterScene(SCENE_PLAY_UI, () => PlayUIScene(_speech));

			Register_Level_1(); Register_Level_2(); Register_Level_3(); Register_Level_4();
			Register_Level_5(); Register_Level_6(); Register_Level_7(); Register_Level_8();
			Register_Level_9(); Register_Level_10(); Register_Level_11(); Register_Level_12();

			Program.looking -= Look_Level;
			Program.looking += Look_Level;
		}

		// Each level file (host/Scenes.LevelN.cs) implements its own.
		static partial void Register_Level_1();
		static partial void Register_Level_2();
		static partial void Register_Level_3();
		static partial void Register_Level_4();
		static partial void Register_Level_5();
		static partial void Register_Level_6();
		static partial void Register_Level_7();
		static partial void Register_Level_8();
		static partial void Register_Level_9();
		static partial void Register_Level_10();
		static partial void Register_Level_11();
		static partial void Register_Level_12();

		/// <summary>
		/// Registers "Play_Level_n" (the Play root) and "Play_Level_n_Game", whose setup builds the
		/// level's managers, camera, audio and environment and then runs content.
		/// </summary>
		public static void Level(int n, Action<LevelBuilder> content)
		{
			string _scene = "Play_Level_" + n;
			Engine.RegisterScene(_scene, () => Obj("Play").AddComponent<Play>());
			Engine.RegisterScene(_scene + "_Game", () => content(new LevelBuilder()));
		}

		/// <summary>
		/// The level's lines of "look": its state and counters, then each jelly's cell.
		/// </summary>
		static void Look_Level(StringBuilder look)
		{
			PlayLevel _level = PlayGlobal.level;
			if (!_level || _level.jellies == null) return;

			look.Append("level: ").Append(_level.state).Append(", undos ").Append(_level.undos).Append(", lives ").Append(_level.lives)
				.Append(", moves ").Append(_level.statistics.moves).Append(", down ").AppendLine(Cell(_level.orientation.down));
			foreach (Jelly _jelly in _level.jellies.stack)
			{
				look.Append("  ").Append(_jelly.name).Append(": ").Append(Cell(_jelly.transform.position));
				if (_jelly == _level.jellies.jelly) look.Append(" selected");
				if (_jelly.home) look.Append(" home");
				if (_jelly.dead) look.Append(" dead");
				look.AppendLine();
			}
		}

		static string Cell(Vector3 v)
		{
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));
		}

		//--------------------------------------
		// PLAY_DIALOGS
		//--------------------------------------

		/// <summary>
		/// The level's dialog manager, in front of the HUD and behind the global dialogs. It opens
		/// and closes by uid on DIALOGS_OPEN / DIALOGS_CLOSE (PlayGame opens INTRO, PlayCamera
		/// closes it).
		/// </summary>
		static void PlayDialogsScene(Dialog[] dialogs)
		{
			GameObject _go = Obj("PlayDialogs");
			Camera _camera = _go.AddComponent<Camera>();
			_camera.orthographic = true;
			_camera.orthographicSize = UI_SIZE;
			_camera.depth = 8f;
			_camera.clearFlags = CameraClearFlags.Depth;
			PlayDialogs _manager = Dialogs<PlayDialogs>(_go, _camera, dialogs);
			_manager.eventOpen = PlayGlobal.EVENT_DIALOGS_OPEN;
			_manager.eventClose = PlayGlobal.EVENT_DIALOGS_CLOSE;
		}

		/// <summary>
		/// A level dialog; its clips step on unscaled time while a pausing dialog holds the game.
		/// </summary>
		static T PlayDialog<T>(string name, string uid) where T : Dialog
		{
			T _dialog = Dialog<T>(name, uid);
			_dialog.ignoreTimeScale = true;
			return _dialog;
		}

		/// <summary>The title card: the camera intro runs on scaled time, so it pauses nothing.</summary>
		static Dialog IntroDialog()
		{
			PlayDialog_Intro _dialog = PlayDialog<PlayDialog_Intro>("DialogIntro", PlayGlobal.DIALOGS_INTRO);
			_dialog.pause = false;
			_dialog.overlay = false;
			_dialog.textTitle = Text("Title", _dialog.transform, string.Empty, 0f, 220f);
			_dialog.textChapterIndex = Text("Chapter", _dialog.transform, string.Empty, 0f, 160f);
			_dialog.buttonSkip = Button<GameUIButtonScale>("Skip", _dialog.transform, 520f, -290f, 160f, 80f);
			return _dialog;
		}

		/// <summary>
		/// The pause menu. Its Events_Set leaves out the base one that steps clips on unscaled
		/// time, so it opens and closes with unscaled tweens named "In" and "Out".
		/// </summary>
		static Dialog MenuDialog()
		{
			PlayDialog_Menu _dialog = PlayDialog<PlayDialog_Menu>("DialogMenu", PlayGlobal.DIALOGS_MENU);
			Transform _t = _dialog.transform;
			Obj("In", _t).AddComponent<Tweener>().time = DIALOG_SECONDS;
			Obj("Out", _t).AddComponent<Tweener>().time = DIALOG_SECONDS;
			_dialog.textLevel = Text("Level", _t, string.Empty, 0f, 260f);
			_dialog.textLevelTitle = Text("LevelTitle", _t, string.Empty, 0f, 200f);
			_dialog.textTime = Text("Time", _t, string.Empty, -150f, 0f);
			_dialog.textMoves = Text("Moves", _t, string.Empty, 150f, 0f);
			_dialog.stars = new GameObject[PlayLevel.STARS];
			for (int _i = 0; _i < PlayLevel.STARS; _i++)
			{
				_dialog.stars[_i] = Obj("Star" + _i, _t, (_i - 1) * 120f, 100f);
				_dialog.stars[_i].AddComponent<SpriteRenderer>().sprite = Sprite("Star");
			}
			_dialog.buttonClose = Button<GameUIButtonScale>("Close", _t, 440f, 260f, 80f, 80f);
			_dialog.buttonReload = Button<GameUIButtonScale>("Reload", _t, -300f, -200f);
			_dialog.buttonMainMenu = Button<GameUIButtonScale>("MainMenu", _t, 0f, -200f);
			_dialog.buttonSettings = Button<GameUIButtonScale>("Settings", _t, 300f, -200f);
			return _dialog;
		}

		/// <summary>
		/// The results: stars pop in, then the collected / time / moves rows, then the food panel,
		/// then Replay and Continue replace the skip button.
		/// </summary>
		static Dialog ResultsDialog()
		{
			PlayDialog_Results _dialog = PlayDialog<PlayDialog_Results>("DialogResults", PlayGlobal.DIALOGS_RESULTS);
			Transform _t = _dialog.transform;
			GameObject _stars = Obj("Stars", _t, 0f, 200f);
			_dialog.tweenStars = Stagger(_stars);
			_dialog.stars = new tk2dSprite[PlayLevel.STARS];
			_dialog.brains = new tk2dSprite[PlayLevel.STARS];
			_dialog.starBursts = new ParticleSystem[PlayLevel.STARS];
			_dialog.starGlows = new ParticleSystem[PlayLevel.STARS];
			for (int _i = 0; _i < PlayLevel.STARS; _i++)
			{
				_dialog.stars[_i] = Add<tk2dSprite>("Star" + _i, _stars.transform, (_i - 1) * 160f, 0f);
				_dialog.brains[_i] = Add<tk2dSprite>("Brain", _dialog.stars[_i].transform);
				_dialog.starBursts[_i] = Add<ParticleSystem>("Burst", _dialog.stars[_i].transform);
				_dialog.starGlows[_i] = Add<ParticleSystem>("Glow", _dialog.stars[_i].transform);
			}
			_dialog.best = Obj("Best", _t, 300f, 260f);
			_dialog.best.AddComponent<SpriteRenderer>().sprite = Sprite("Best");

			GameObject _rows = Obj("Rows", _t);
			_dialog.tweenResults = Stagger(_rows);
			GameObject _collected = Obj("CollectedRow", _rows.transform, -240f, 20f);
			_dialog.textCollected = Text("Collected", _collected.transform, string.Empty, -30f, 0f);
			_dialog.textCollectedTotal = Text("CollectedTotal", _collected.transform, string.Empty, 30f, 0f);
			_dialog.textTime = Text("Time", _rows.transform, string.Empty, -20f, 20f);
			_dialog.textMoves = Text("Moves", _rows.transform, string.Empty, 200f, 20f);
			_dialog.time = _dialog.textTime.transform;
			_dialog.moves = _dialog.textMoves.transform;
			_dialog.tweenResults.transforms = new[] { _collected.transform, _dialog.time, _dialog.moves };

			_dialog.special = Obj("Special", _t, 0f, -100f);
			_dialog.tweenSpecial = _dialog.special.AddComponent<TweenerScale>();
			_dialog.tweenSpecial.time = 0.3f;
			_dialog.textIngredients = Text("Ingredients", _dialog.special.transform, string.Empty);

			_dialog.buttonSkip = Button<InputColliderTouchButton>("Skip", _t, 0f, 0f, 2f * UI_SIZE * 16f / 9f, 2f * UI_SIZE);
			_dialog.buttonReplay = Button<GameUIButtonScale>("Replay", _t, -200f, -260f);
			_dialog.buttonContinue = Button<GameUIButtonScale>("Continue", _t, 200f, -260f);
			return _dialog;
		}

		static TweenerMultiScaleStagger Stagger(GameObject go)
		{
			TweenerMultiScaleStagger _tween = go.AddComponent<TweenerMultiScaleStagger>();
			_tween.transforms = new Transform[0];
			_tween.timeTotal = 0.6f;
			_tween.nodeTime = 0.2f;
			return _tween;
		}

		/// <summary>
		/// A life is spent the moment it opens; it then closes and the level rewinds. It pauses
		/// nothing: it closes from Opened, inside the clip event, and Dialog's unscaled stepping
		/// would then stop the close clip it just started.
		/// </summary>
		static Dialog SaveDialog()
		{
			PlayDialog_Save _dialog = PlayDialog<PlayDialog_Save>("DialogSave", PlayGlobal.DIALOGS_SAVE);
			_dialog.pause = false;
			_dialog.textCount = Text("Lives", _dialog.transform, string.Empty, 0f, 0f);
			_dialog.particlesBurst = Add<ParticleSystem>("Burst", _dialog.transform);
			return _dialog;
		}

		static Dialog FoodDialog()
		{
			PlayDialog_Food _dialog = PlayDialog<PlayDialog_Food>("DialogFood", "FOOD");
			_dialog.textName = Text("FoodName", _dialog.transform, string.Empty, 0f, 120f);
			_dialog.buttonCafe = Button<GameUIButtonScale>("Cafe", _dialog.transform, -200f, -200f);
			_dialog.buttonLater = Button<GameUIButtonScale>("Later", _dialog.transform, 200f, -200f);
			return _dialog;
		}

		//--------------------------------------
		// PLAY_UI
		//--------------------------------------

		/// <summary>
		/// The HUD on its own camera: the Play view (pastry tally, undo with its counter, menu,
		/// free-look) and the View view (switch target, back to play), in the corners so swipes
		/// from the screen's centre reach the level.
		/// </summary>
		static void PlayUIScene(PlayUISpeech speech)
		{
			Camera _camera = Cam("UICamera", 5f);
			GameObject _ui = Obj("UI", _camera.transform, 0f, 0f, UI_Z);
			PlayUI _play = _ui.AddComponent<PlayUI>();
			GameObject _viewPlay = Obj("PlayView", _ui.transform);
			GameObject _viewView = Obj("ViewView", _ui.transform);
			_play.views = new[] { _viewPlay, _viewView };

			_play.textCollects = Text("Collects", _viewPlay.transform, string.Empty, -560f, 300f);
			_play.buttonUndo = Button<GameUIButtonScale>("Undo", _viewPlay.transform, -560f, -290f, 120f, 100f);
			_play.textUndos = Text("Undos", _play.buttonUndo.transform, string.Empty, 40f, -30f);
			_play.buttonMenu = Button<GameUIButtonScale>("Menu", _viewPlay.transform, 570f, 300f, 100f, 100f);
			_play.buttonView = Button<GameUIButtonScale>("View", _viewPlay.transform, 570f, -290f, 100f, 100f);
			_play.buttonViewSwitch = Button<GameUIButtonScale>("ViewSwitch", _viewView.transform, 570f, -290f, 100f, 100f);
			_play.buttonViewClose = Button<GameUIButtonScale>("ViewClose", _viewView.transform, 570f, 300f, 100f, 100f);
			_play.sourceSpeech = speech;
		}

		static PlayUISpeech SpeechPrefab()
		{
			GameObject _go = Prefab("SpeechBubble");
			PlayUISpeech _speech = _go.AddComponent<PlayUISpeech>();
			_speech.text = Text("Speech", _go.transform, string.Empty);
			return _speech;
		}

		//--------------------------------------
		// LEVEL
		//--------------------------------------

		/// <summary>
		/// Builds a "Play_Level_N_Game" scene. The constructor makes what every level has: PlayGame,
		/// the level (PlayLevel and its managers, in wake order), the play camera (tagged MainCamera,
		/// so taps on jellies project through it) with its PlayIntro, PlayAudio and the Environment.
		/// The content then adds the level's cells: blocks, jellies (the first one starts selected),
		/// pickups, crates, the exit (one a level) and the intro's waypoints. Cells are integers in
		/// world axes; gravity starts along -y and flips turn it about z, so levels are laid out in
		/// x (left/right swipes) and y, with z for the up/down swipes.
		/// </summary>
		public class LevelBuilder
		{
			public readonly PlayGame game;
			public readonly PlayLevel level;
			public readonly JellyManager jellies;
			public readonly TutorialManager tutorials;
			public readonly PlayCamera camera;
			public readonly PlayIntro intro;
			public readonly PlayAudio audio;
			public readonly Environment environment;
			/// <summary>Parent of every cell object.</summary>
			public readonly Transform root;

			public LevelBuilder()
			{
				game = Obj("Game").AddComponent<PlayGame>();

				GameObject _level = Obj("Level");
				root = _level.transform;
				level = _level.AddComponent<PlayLevel>();
				jellies = Add<JellyManager>("Jellies", root);
				Add<InteractableManager>("Interactables", root);
				Add<BlockManager>("Blocks", root);
				Add<TriggerManager>("Triggers", root);
				Add<CollectManager>("Collects", root);
				Add<HistoryManager>("History", root);
				tutorials = Add<TutorialManager>("Tutorials", root);

				Camera _camera = Obj("Camera").AddComponent<Camera>();
				_camera.tag = "MainCamera";
				_camera.fieldOfView = 60f;
				intro = Add<PlayIntro>("Intro", null);
				camera = _camera.gameObject.AddComponent<PlayCamera>();
				camera.intro = intro;
				intro.localCamera = camera;
				intro.totalTime = 2f;
				intro.pauseAtEndTime = 0.5f;
				intro.returnToPlayerTime = 1f;
				intro.ease = TweenHelper.EaseType.CubicInOut;

				audio = Obj("Audio").AddComponent<PlayAudio>();
				audio.channels = new[] { new AudioChannel { name = GlobalAudio.CHANNEL_MUSIC }, new AudioChannel { name = GlobalAudio.CHANNEL_SFX } };
				audio.clips = new[]
				{
					Sound("MUSIC", 60f, true), Sound("WIN", 1f), Sound("REWIND", 0.5f), Sound("PUSH", 0.3f), Sound("EXIT", 0.5f),
					Sound("PORTAL", 0.5f), Sound("BREAK", 0.4f), Sound("SQUISH DEATH", 0.5f), Sound("SQUISH FALL", 0.3f), Sound("SPEECH LAST WORD", 0.2f)
				};
				audio.dropbags = new[] { Bag("SQUISH", 3), Bag("SPEECH", 4) };

				environment = Obj("Environment").AddComponent<Environment>();
				environment.lights = Obj("Lights", environment.transform);
				environment.front = Obj("Front", environment.transform);
				environment.back = Obj("Back", environment.transform);
			}

			static AudioDropbag Bag(string name, int count)
			{
				AudioDropbag _bag = new AudioDropbag { name = name, clips = new AudioPlayerClip[count] };
				for (int _i = 0; _i < count; _i++) _bag.clips[_i] = Sound(name + " " + _i, 0.15f);
				return _bag;
			}

			/// <summary>An empty object on a cell, for level objects the builder has no method for.</summary>
			public GameObject Cell(string name, int x, int y, int z)
			{
				return Obj(name, root, x, y, z);
			}

			/// <summary>A solid block: ground, one cell.</summary>
			public Block Block(int x, int y, int z = 0)
			{
				Block _block = Cell("Block", x, y, z).AddComponent<Block>();
				_block.asset = Obj("Asset", _block.transform);
				return _block;
			}

			/// <summary>Blocks filling x0..x1 by y0..y1 (inclusive) at depth z.</summary>
			public void Blocks(int x0, int x1, int y0, int y1, int z = 0)
			{
				for (int _x = x0; _x <= x1; _x++)
					for (int _y = y0; _y <= y1; _y++) Block(_x, _y, z);
			}

			/// <summary>
			/// A jelly of class T (its type and data follow from the class); the first one made
			/// starts selected.
			/// </summary>
			public T Jelly<T>(string name, int x, int y, int z = 0) where T : Jelly
			{
				GameObject _go = Cell(name, x, y, z);
				GridObject _grid = _go.AddComponent<GridObject>();
				_grid.dynamic = true;
				_grid.ground = false;
				T _jelly = _go.AddComponent<T>();
				_jelly.assetJelly = Obj("Body", _go.transform);
				_jelly.assetJelly.AddComponent<SkinnedMeshRenderer>();
				_jelly.localAnimator = _jelly.assetJelly.AddComponent<Animator>();
				_jelly.assetBrain = Obj("Brain", _go.transform);
				_jelly.assetBrainBrain = Obj("BrainGlow", _jelly.assetBrain.transform);
				_jelly.assetBrainBrain.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
				_jelly.specialGlowColor = Color.white;
				_jelly.particlesSelect = Add<ParticleSystem>("Select", _go.transform);
				_jelly.specialParticles = Add<ParticleSystem>("Special", _go.transform);
				_jelly.particlesSplat = splatPrefab;
				_jelly.sourceFallArrow = fallArrowPrefab;
				_jelly.moveCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
				_jelly.moveCurveY = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
				_jelly.moveCurveBob = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.2f), new Keyframe(1f, 0f));
				if (jellies.jelly == null) jellies.jelly = _jelly;
				return _jelly;
			}

			/// <summary>A pastry: the level's stars are the share of pastries collected.</summary>
			public Collect Pastry(int x, int y, int z = 0)
			{
				return Pickup("Pastry", DataCollect.Type.Pastry, DataFood.Type.None, x, y, z);
			}

			/// <summary>A food pickup, hidden once the player has that food.</summary>
			public Collect Food(DataFood.Type food, int x, int y, int z = 0)
			{
				return Pickup("Food", DataCollect.Type.Food, food, x, y, z);
			}

			Collect Pickup(string name, DataCollect.Type type, DataFood.Type food, int x, int y, int z)
			{
				GameObject _go = Cell(name, x, y, z);
				_go.AddComponent<TriggerCollect>();
				Collect _collect = _go.AddComponent<Collect>();
				_collect.type = type;
				_collect.gem = type == DataCollect.Type.Pastry ? DataCollect.Pastry.Donut : DataCollect.Pastry.None;
				_collect.food = food;
				_collect.asset = Obj("Asset", _go.transform);
				_collect.asset.AddComponent<Animation>().AddClip(AnimClip("Idle", 1f), "Idle");
				_collect.animationDefaultName = "Idle";
				_collect.particlesCollect = Add<ParticleSystem>("Collect", _go.transform);
				_collect.particlesSparkel = Add<ParticleSystem>("Sparkle", _go.transform);
				return _collect;
			}

			/// <summary>A pushable, falling crate with its Normal, Impaled and Dead looks.</summary>
			public Interactable Crate(int x, int y, int z = 0)
			{
				GameObject _go = Cell("Crate", x, y, z);
				GridObject _grid = _go.AddComponent<GridObject>();
				_grid.dynamic = true;
				_grid.ground = false;
				_go.AddComponent<TriggerAffector>();
				Interactable _crate = _go.AddComponent<Interactable>();
				_crate.states = new[] { Obj("Normal", _go.transform), Obj("Impaled", _go.transform), Obj("Dead", _go.transform) };
				_crate.audioBreak = "BREAK";
				return _crate;
			}

			/// <summary>
			/// The exit on its cell, turned by roll degrees about z (0: it takes jellies while
			/// gravity is -y). Its rays clips switch with gravity; the retract clip ends by sending
			/// it flying (Event_Animation_Rays).
			/// </summary>
			public PlayExit Exit(int x, int y, int z = 0, float roll = 0f)
			{
				GameObject _go = Cell("Exit", x, y, z);
				_go.transform.localRotation = Quaternion.Euler(0f, 0f, roll);
				Animation _animation = _go.AddComponent<Animation>();
				_animation.AddClip(AnimClip("Exit Rays Retract", 0.5f, At(0.5f, "Event_Animation_Rays")), "Exit Rays Retract");
				_animation.AddClip(AnimClip("Exit Rays Activate", 0.3f), "Exit Rays Activate");
				_animation.AddClip(AnimClip("Exit Rays Deactivate", 0.3f), "Exit Rays Deactivate");
				TriggerExit _trigger = _go.AddComponent<TriggerExit>();
				_trigger.particlesHome = Add<ParticleSystem>("Home", _go.transform);
				PlayExit _exit = _go.AddComponent<PlayExit>();
				_exit.model = Obj("Model", _go.transform);
				return _exit;
			}

			/// <summary>An intro waypoint: the camera at position looking at target.</summary>
			public void Waypoint(Vector3 position, Vector3 target)
			{
				intro.waypoints.Add(new Orientation3D(position, Quaternion.LookRotation(target - position)));
			}
		}
	}
}
