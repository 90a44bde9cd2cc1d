using UnityEngine;

namespace BrivoMex.Host
{
	/// <summary>
	/// "Splash": a layout that starts Global and loads the main menu. "MainMenu": the menu scene root, its
	/// camera and the UI with the Play and Settings buttons, and a Notifications button that opens the
	/// global NOTIFY dialog through its released event.
	/// </summary>
	public static partial class Scenes
	{
		static void Splash()
		{
			GameObject _layout = Obj("Layout");
			Obj("Logo", _layout.transform).AddComponent<SpriteRenderer>().sprite = Sprite("Logo");
			_layout.AddComponent<LayoutScene>().sceneToLoad = GlobalReference.SCENE_MAIN_MENU;
		}

		static void MainMenuScene()
		{
			Obj("MainMenu").AddComponent<MainMenu>();
			Camera _camera = Cam("Camera", 0f);
			_camera.tag = "MainCamera";
			GameObject _ui = Obj("UI", _camera.transform, 0f, 0f, UI_Z);
			MainMenuUI _menu = _ui.AddComponent<MainMenuUI>();
			_menu.buttonPlay = Button<GameUIButtonScale>("Play", _ui.transform, 0f, -120f, 320f, 140f);
			_menu.buttonSettings = Button<GameUIButtonScale>("Settings", _ui.transform, 560f, -280f, 100f, 100f);
			InputColliderTouchEventedButton _notifications = Button<InputColliderTouchEventedButton>("Notifications", _ui.transform, -560f, -280f, 100f, 100f);
			_notifications.eventReleased = new EventObjectData { name = GlobalReference.DIALOGS_OPEN, data = GlobalReference.DIALOGS_NOTIFY };
		}
	}
}
