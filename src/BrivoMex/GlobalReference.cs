/*
 * Holds the game-wide string keys for dialogs, events and scene names, plus static slots through
 * which long-lived services are reached from any scene. Services fill their own slots
 * (PlatformServices and NotificationManager assign themselves in Awake). Init stores the Game
 * instance and sets initialized. Dispose nulls the game and every service slot but leaves
 * initialized unchanged.
 */
using UnityEngine;
using BrivoMex;

namespace BrivoMex
{
	public class GlobalReference 
	{
    public const string DIALOGS_OPEN = "GLOBAL DIALOGS OPEN";
    public const string DIALOGS_CLOSE = "GLOBAL DIALOGS CLOSE";

    public const string DIALOGS_LOADING = "LOADING";
    public const string DIALOGS_SETTINGS = "SETTINGS";
    public const string DIALOGS_CREDITS = "CREDITS";
    public const string DIALOGS_MESSAGE = "MESSAGE";
    public const string DIALOGS_CONFIRM = "CONFIRM";
    public const string DIALOGS_SHARE = "SHARE";
    public const string DIALOGS_NOTIFY = "NOTIFY";

    public const string EVENT_VOLUME_FX = "VOLUME FX";
    public const string EVENT_VOLUME_MUSIC = "VOLUME MUSIC";

    /// <summary>
    /// Scene names passed to Game.Load; for example, SCENE_MAP is loaded by the main menu's play
    /// button and by the kitchen's back button.
    /// </summary>
    public const string SCENE_MAIN_MENU = "MainMenu";
    public const string SCENE_MAP = "Map";
    public const string SCENE_SPLASH = "Splash";
    public const string SCENE_KITCHEN = "Kitchen";

    public const string SETTINGS_SUPPORT_EMAIL = "support@gamestudio.example";

    public static BrivoMex.Data.DataManager data;
    public static GlobalDialogs dialogs;
    public static GlobalAudio audio;
    public static GlobalQualityManager quality;
    public static BrivoMex.Platforms.PlatformServices platforms;
    public static AnalyticsManager analytics;
    public static NotificationManager notifications;

    /// <summary>
    /// Set only by Init, and Dispose does not touch it, so it stays true after teardown.
    /// </summary>
    public static bool initialized = false;
    public static Game game = null;
    public static void Init(Game pGame) 
    {
      game = pGame;
      initialized = true;
    }

    public static void Dispose() 
    {
      game = null;
      data = null;
      dialogs = null;
      audio = null;
      quality = null;
      platforms = null;
      analytics = null;
      notifications = null;
    }
	}
}
