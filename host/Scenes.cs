using CymeLio.Dialogs;
using CymeLio.Localization;
using TMPro;
using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// What Unity's scene and prefab files would hold: each scene is a setup the engine builds when the
	/// scene loads, holding only the objects, components and field values the scripts read, with blank
	/// placeholder art. UI is laid out in pixels: cameras are orthographic with a half height of 360, so one
	/// unit is one pixel of the 1280x720 screen, and content sits 10 units in front of its camera.
	/// </summary>
	public static partial class Scenes
	{
		public const float UI_SIZE = 360f;
		public const float UI_Z = 10f;
		public const float DIALOG_SECONDS = 0.2f;

		/// <summary>Registers every scene and resource; the map, kitchen and play parts add theirs.</summary>
		public static void Register()
		{
			Register_Global();
			Engine.RegisterScene("Splash", Splash);
			Engine.RegisterScene(GlobalReference.SCENE_MAIN_MENU, MainMenuScene);
			Register_Map();
			Register_Kitchen();
			Register_Play();
		}

		static partial void Register_Map();
		static partial void Register_Kitchen();
		static partial void Register_Play();

		//--------------------------------------
		// BUILDERS
		//--------------------------------------

		/// <summary>A new object, under parent (null: a root) at a local position.</summary>
		public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
		{
			GameObject _go = new GameObject(name);
			if (parent != null) _go.transform.SetParent(parent, false);
			_go.transform.localPosition = new Vector3(x, y, z);
			return _go;
		}

		/// <summary>A prefab root: kept out of every scene and never woken, so fields can be set at leisure.</summary>
		public static GameObject Prefab(string name)
		{
			return Engine.Prefab(new GameObject(name));
		}

		public static T Add<T>(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f) where T : Component
		{
			return Obj(name, parent, x, y, z).AddComponent<T>();
		}

		public static TextMeshPro Text(string name, Transform parent, string text, float x = 0f, float y = 0f)
		{
			TextMeshPro _text = Add<TextMeshPro>(name, parent, x, y);
			_text.text = text;
			return _text;
		}

		/// <summary>A text filled from the language table by its key.</summary>
		public static TextMeshPro Label(string name, Transform parent, string key, float x = 0f, float y = 0f)
		{
			LocalizerTMPro _label = Add<LocalizerTMPro>(name, parent, x, y);
			_label.languageKey = key;
			return _label.GetComponent<TextMeshPro>();
		}

		/// <summary>A component of a tappable object: a box collider of width x height pixels (one deep) comes first.</summary>
		public static T Button<T>(string name, Transform parent, float x = 0f, float y = 0f, float width = 200f, float height = 80f) where T : Component
		{
			GameObject _go = Obj(name, parent, x, y);
			_go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1f);
			return _go.AddComponent<T>();
		}

		/// <summary>An orthographic UI camera at its object's origin (put its content at z = UI_Z under it).</summary>
		public static Camera Cam(string name, float depth, Transform parent = null)
		{
			Camera _camera = Obj(name, parent).AddComponent<Camera>();
			_camera.orthographic = true;
			_camera.orthographicSize = UI_SIZE;
			_camera.depth = depth;
			_camera.clearFlags = CameraClearFlags.Depth;
			return _camera;
		}

		/// <summary>A silent clip of the given length.</summary>
		public static AudioClip Clip(string name, float seconds)
		{
			return AudioClip.Create(name, Mathf.Max(1, Mathf.RoundToInt(seconds * 44100f)), 1, 44100, false);
		}

		/// <summary>An audio manager entry: a silent clip under its name.</summary>
		public static AudioPlayerClip Sound(string name, float seconds, bool loop = false)
		{
			AudioPlayerClip _clip = new AudioPlayerClip();
			_clip.name = name;
			_clip.clip = Clip(name, seconds);
			_clip.loop = loop;
			return _clip;
		}

		public static Texture2D Texture(string name, int width = 4, int height = 4)
		{
			Texture2D _texture = new Texture2D(width, height);
			_texture.name = name;
			return _texture;
		}

		public static Sprite Sprite(string name)
		{
			Sprite _sprite = new Sprite();
			_sprite.name = name;
			_sprite.texture = Texture(name);
			return _sprite;
		}

		/// <summary>A blank clip of a legacy Animation whose events call the named methods at the given times.</summary>
		public static AnimationClip AnimClip(string name, float seconds, params AnimationEvent[] events)
		{
			AnimationClip _clip = new AnimationClip();
			_clip.name = name;
			_clip.length = seconds;
			_clip.events = events;
			return _clip;
		}

		public static AnimationEvent At(float time, string function, string parameter = null)
		{
			return new AnimationEvent { time = time, functionName = function, stringParameter = parameter };
		}

		/// <summary>
		/// A dialog prefab with its open and close clips ("In" ends in Event_Opened, "Out" in Event_Closed),
		/// its content within half a unit of its root (depth) and its root UI_Z in front of the manager's camera.
		/// </summary>
		public static T Dialog<T>(string name, string uid) where T : Dialog
		{
			GameObject _go = Prefab(name);
			_go.transform.localPosition = new Vector3(0f, 0f, UI_Z);
			Animation _animation = _go.AddComponent<Animation>();
			_animation.AddClip(AnimClip("In", DIALOG_SECONDS, At(DIALOG_SECONDS, "Event_Opened")), "In");
			_animation.AddClip(AnimClip("Out", DIALOG_SECONDS, At(DIALOG_SECONDS, "Event_Closed")), "Out");
			T _dialog = _go.AddComponent<T>();
			_dialog.uid = uid;
			_dialog.depth = new Range(-0.5f, 0.5f);
			return _dialog;
		}

		/// <summary>
		/// A dialog manager on go (which should carry, or sit under, camera): its dialog prefabs, a full-screen
		/// blocker and an overlay. Call it inside a scene setup or on a prefab, so the fields are set before it wakes.
		/// </summary>
		public static T Dialogs<T>(GameObject go, Camera camera, params Dialog[] dialogs) where T : DialogManager
		{
			DialogBlocker _blocker = Button<DialogBlocker>("Blocker", go.transform, 0f, 0f, 4f * UI_SIZE * 2f, 2f * UI_SIZE * 2f);
			GameObject _overlay = Obj("Overlay", go.transform, 0f, 0f, UI_Z);
			SpriteRenderer _sprite = _overlay.AddComponent<SpriteRenderer>();
			_sprite.sprite = Sprite("Overlay");
			_sprite.color = new Color(0f, 0f, 0f, 0.6f);
			T _manager = go.AddComponent<T>();
			_manager.camera = camera;
			_manager.dialogs = dialogs;
			_manager.blocker = _blocker;
			_manager.overlay = _overlay;
			return _manager;
		}
	}
}
