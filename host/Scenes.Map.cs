using System.Collections.Generic;
using System.Text;
using CymeLio.Dialogs;
using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// "Map": the scene root, its camera, the map dialogs (LEVEL, STAR LOCK, THANK YOU) on a camera in front,
	/// and the UI. A dragger covering the screen scrolls "Path" left and right; Path holds one marker per level
	/// ("Level_n", n its position in the level list) laid out left to right, the avatar and, past the last
	/// level, the coming-soon sign. Two parallax layers sit behind; the Settings, Cafe (with its food badge) and
	/// Share buttons sit in front of the dragger, the level buttons behind it (the dragger passes taps on).
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>Distance along x between two level markers; they alternate MAP_WAVE below and above the middle.</summary>
		public const float MAP_STEP = 300f;
		public const float MAP_WAVE = 60f;
		public const float MAP_STARS_X = 100f;
		public const float MAP_STARS_SPEED = 0.5f;
		public const float MAP_NEBULA_X = 200f;
		public const float MAP_NEBULA_MULTI = 0.1f;
		public const float MAP_READY_SECONDS = 0.5f;

		static partial void Register_Map()
		{
			GameObject _button = LevelButton();
			GameObject _connector = Prefab("Connector");
			_connector.AddComponent<tk2dTiledSprite>().dimensions = new Vector2(0f, 16f);
			Dialog[] _dialogs = { LevelDialog(), LockDialog(), ThankYouDialog() };
			// They pause the map, so they step their clips on unscaled time.
			foreach (Dialog _dialog in _dialogs) _dialog.ignoreTimeScale = true;
			Engine.RegisterScene(GlobalReference.SCENE_MAP, () => MapScene(_button, _connector, _dialogs));
			Program.looking -= LookMap;
			Program.looking += LookMap;
		}

		static void MapScene(GameObject button, GameObject connector, Dialog[] dialogs)
		{
			Obj("Map").AddComponent<Map>();
			Camera _camera = Cam("Camera", 0f);
			_camera.tag = "MainCamera";
			Camera _dialogsCamera = Cam("Dialogs Camera", 5f);
			Dialogs<MapDialogs>(_dialogsCamera.gameObject, _dialogsCamera, dialogs);

			GameObject _ui = Obj("UI", _camera.transform, 0f, 0f, UI_Z);
			InputColliderTouchDragger _dragger = Button<InputColliderTouchDragger>("Dragger", _ui.transform, 0f, 0f, UI_SIZE * 32f / 9f, UI_SIZE * 2f);
			_dragger.camera = _camera;
			_dragger.rangeX = new Range(-LEVELS * MAP_STEP, 0f);
			_dragger.rangeY = new Range(0f, 0f);
			_dragger.clampX = _dragger.clampY = true;
			_dragger.slideX = true;

			// The dragger moves Path's local position: Focus and Animate set its z to 0, so Content gives the depth.
			GameObject _content = Obj("Content", _ui.transform, 0f, 0f, 20f);
			GameObject _path = Obj("Path", _content.transform);
			_path.AddComponent<MapLevelNames>();
			_dragger.target = _path;
			for (int _i = 0; _i < LEVELS; _i++)
			{
				Map_ButtonMarker _marker = Add<Map_ButtonMarker>("Level_" + _i, _path.transform, _i * MAP_STEP, (_i % 2 == 0) ? -MAP_WAVE : MAP_WAVE);
				_marker.planet = Add<tk2dSprite>("Planet", _marker.transform);
				_marker.planet.color = new Color(1f - 0.05f * _i, 0.5f, 0.4f + 0.05f * _i, 1f);
				_marker.planet.scale = Vector3.one * (1f + 0.1f * (_i % 3));
			}
			GameObject _avatar = Obj("Avatar", _path.transform);
			_avatar.AddComponent<TweenerPosition>().ease = TweenHelper.EaseType.CubicInOut;

			GameObject _stars = Obj("Stars", _ui.transform, MAP_STARS_X, 0f, 40f);
			MapParalax _paralax = _stars.AddComponent<MapParalax>();
			_paralax.speed = MAP_STARS_SPEED;
			_paralax.target = _path.transform;
			Add<MapParalaxRelativeChild>("Nebula", _stars.transform, MAP_NEBULA_X, 0f).multi = MAP_NEBULA_MULTI;

			MapUI _map = _ui.AddComponent<MapUI>();
			_map.dragger = _dragger;
			_map.sourceLevelButton = button;
			_map.sourceLevelConnector = connector;
			_map.avatar = _avatar.AddComponent<MapAvatar>();
			GameObject _hud = Obj("HUD", _ui.transform, 0f, 0f, -2f);
			_map.buttonSettings = Button<GameUIButtonScale>("Settings", _hud.transform, 560f, 280f, 100f, 100f);
			_map.buttonCafe = Button<GameUIButtonScale>("Cafe", _hud.transform, 560f, -280f, 100f, 100f);
			_map.foodNotification = Obj("Food", _map.buttonCafe.transform, 40f, 40f);
			_map.textFoodCount = Text("FoodCount", _map.foodNotification.transform, "0");
			_map.buttonShareTheLove = Button<GameUIButtonScale>("Share", _hud.transform, -560f, -280f, 100f, 100f);
			_map.buttonComingSoon = Button<GameUIButtonScale>("ComingSoon", _path.transform, LEVELS * MAP_STEP, 0f, 200f, 200f);
		}

		/// <summary>The level button: its three state objects (locked, ready, completed), its stars, planets and star-lock badge.</summary>
		static GameObject LevelButton()
		{
			GameObject _go = Prefab("Level");
			_go.AddComponent<BoxCollider>().size = new Vector3(160f, 160f, 1f);
			_go.AddComponent<TweenerMultiScaleStagger>().ease = TweenHelper.EaseType.BounceOut;
			_go.AddComponent<Animation>().AddClip(AnimClip("Map Locked To Ready", MAP_READY_SECONDS, At(MAP_READY_SECONDS, "Event_Animation_Ready")), "Map Locked To Ready");
			MapButton _button = _go.AddComponent<MapButton>();
			Transform _t = _go.transform;
			_button.states = new[] { Obj("Locked", _t), Obj("Ready", _t), Obj("Completed", _t) };
			Transform _completed = _button.states[2].transform;
			_button.stars = new[] { Obj("Star 1", _completed, -50f, 80f), Obj("Star 2", _completed, 0f, 100f), Obj("Star 3", _completed, 50f, 80f) };
			_button.particlesReady = Add<ParticleSystem>("Particles Ready", _t);
			_button.particlesCompleted = Add<ParticleSystem>("Particles Completed", _t);
			_button.text = Text("Number", _t, string.Empty);
			_button.planet = new[] { Add<tk2dSprite>("Planet", _t), Add<tk2dSprite>("Moon", _t, 70f, 50f) };
			_button.starLock = Obj("StarLock", _t, 0f, -90f);
			_button.starLockText = Text("StarLockCount", _button.starLock.transform, string.Empty);
			return _go;
		}

		static Dialog LevelDialog()
		{
			MapDialog_Level _dialog = Dialog<MapDialog_Level>("LevelDialog", MapGlobal.DIALOGS_LEVEL);
			Transform _t = _dialog.transform;
			_dialog.textChapter = Text("Chapter", _t, string.Empty, 0f, 260f);
			_dialog.textTitle = Text("Title", _t, string.Empty, 0f, 190f);
			_dialog.textTime = Text("Time", _t, string.Empty, -150f, 0f);
			_dialog.textMoves = Text("Moves", _t, string.Empty, 150f, 0f);
			_dialog.stars = new[] { Add<tk2dSprite>("Star 1", _t, -100f, 90f), Add<tk2dSprite>("Star 2", _t, 0f, 110f), Add<tk2dSprite>("Star 3", _t, 100f, 90f) };
			_dialog.buttonPlay = Button<GameUIButtonScale>("Play", _t, 0f, -200f);
			_dialog.buttonClose = Button<GameUIButtonScale>("Close", _t, 440f, 260f, 80f, 80f);
			return _dialog;
		}

		static Dialog LockDialog()
		{
			MapDialog_Lock _dialog = Dialog<MapDialog_Lock>("LockDialog", MapGlobal.DIALOGS_LOCK);
			_dialog.textCount = Text("Count", _dialog.transform, "COLLECT ## MORE STARS TO REACH THIS PLANET", 0f, 40f);
			_dialog.buttonOkay = Button<GameUIButtonScale>("Okay", _dialog.transform, 0f, -200f);
			return _dialog;
		}

		static Dialog ThankYouDialog()
		{
			MapDialog_ThankYou _dialog = Dialog<MapDialog_ThankYou>("ThankYouDialog", "THANK YOU");
			Text("Title", _dialog.transform, "THANK YOU FOR PLAYING! / MORE LEVELS ARE COMING SOON", 0f, 40f);
			_dialog.buttonOkay = Button<GameUIButtonScale>("Okay", _dialog.transform, 0f, -200f);
			return _dialog;
		}

		/// <summary>Adds the level buttons to the look: number, state, stars shown and the star-lock badge.</summary>
		static void LookMap(StringBuilder look)
		{
			if (MapGlobal.ui == null) return;
			List<string> _levels = new List<string>();
			foreach (MapButton _button in MapGlobal.ui.dragger.target.GetComponentsInChildren<MapButton>())
			{
				string _level = (_button.levelIndex + 1) + " " + _button.state;
				if (_button.state == MapButton.State.Completed) _level += " " + System.Array.FindAll(_button.stars, _s => _s.activeSelf).Length + "*";
				if (_button.starLock.activeSelf) _level += " lock " + _button.starLockText.text;
				_levels.Add(_level);
			}
			look.Append("levels: ").AppendLine(string.Join(", ", _levels));
		}
	}

	/// <summary>
	/// Host aid on the map's Path: once MapUI has placed the level buttons (all clones of one prefab), names
	/// each "Level n" so that "tap Level n" finds it.
	/// </summary>
	public class MapLevelNames : MonoBehaviour
	{
		void LateUpdate()
		{
			foreach (MapButton _button in GetComponentsInChildren<MapButton>()) _button.name = "Level " + (_button.levelIndex + 1);
			enabled = false;
		}
	}
}
