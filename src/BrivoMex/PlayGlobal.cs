/*
 * Static registry shared across the play scene: event and dialog name constants, input thresholds,
 * screen DPI and the scene's main objects, which are assigned by those objects (PlayGame sets game
 * in its Awake). Init must run before input code divides by DPI, and Dispose clears most of the
 * references.
 */
using UnityEngine;

namespace BrivoMex
{
	public class PlayGlobal
	{
		/// <summary>
		/// Event names are passed to EventManager; the dialog names are arguments to the dialog
		/// open and close events.
		/// </summary>
		public const	string		EVENT_FLIP_COMPLETE						=	"FLIP_COMPLETE";
		public const	string		EVENT_JELLY_MOVE_START					=	"JELLY_MOVE_START";
		public const	string		EVENT_JELLY_MOVE_COMPLETE				=	"JELLY_MOVE_COMPLETE";
		public const	string		EVENT_JELLY_FALL_START					=	"JELLY_FALL_START";
		public const	string		EVENT_JELLY_FALL_COMPLETE				=	"JELLY_FALL_COMPLETE";
		public const	string		EVENT_JELLY_SPECIAL						=	"JELLY_SPECIAL";
		public const	string		EVENT_JELLY_SELECT						=	"JELLY_SELECT";
		public const	string		EVENT_JELLY_SAVED						=	"JELLY_SAVED";

		public const	string		EVENT_ROTATE_CHANGE						=	"ROTATE CHANGE";
		public const	string		EVENT_ROTATE_COMPLETE					=	"ROTATE COMPLETE";

		public const	string		EVENT_LEVEL_BEGIN						=	"LEVEL_BEGIN";
		public const	string		EVENT_LEVEL_UNDO						=	"LEVEL_UNDO";
		public const	string		EVENT_LEVEL_UNDO_STARTED				=	"LEVEL_UNDO_STARTED";

		public const	string		EVENT_DIALOGS_OPEN						=	"DIALOGS_OPEN";
		public const	string		EVENT_DIALOGS_CLOSE						=	"DIALOGS_CLOSE";

		public const	string		EVENT_UI_VIEW							=	"UI VIEW";
		public const	string		EVENT_UI_PLAY							=	"UI PLAY";
		public const	string		EVENT_UI_VIEW_ZOOM						=	"UI ZOOM";
		public const	string		EVENT_UI_VIEW_SWIPE						=	"UI SWIPE";

		public const	string		DIALOGS_MENU							=	"MENU";
		public const	string		DIALOGS_INTRO							=	"INTRO";
		public const	string		DIALOGS_RESULTS							=	"RESULTS";
		public const	string		DIALOGS_SAVE							=	"SAVE";

		/// <summary>
		/// Times are in seconds, compared against differences of Time.realtimeSinceStartup;
		/// INPUT_SWIPE_MIN_DISTANCE is in inches, since PlayGame divides pixel distances by DPI.
		/// </summary>
		public const	float		INPUT_DOUBLETAP_TIME					=	0.5f;
		public const	float		INPUT_TAP_TIME							=	0.8f;
		public const	float		INPUT_SWIPE_MIN_DISTANCE				=	0.4f;
		public const	float		INPUT_PAN_DISTANCE						=	0.1f;
		public const	float		INPUT_SWIPE_DOT							=	0.7f;
		public const	float		INPUT_HOLD_TIME							=	1f;
		public const	float		INPUT_HOLD_THRESHOLD					=	0.05f;

		public static	float		DPI;
		public static	PlayGame	game;
		public static	PlayUI		ui;
		public static 	PlayCamera	camera;
		public static	PlayLevel	level;
		public static 	PlayExit	exit;
		public static	PlayAudio	audio;
		public static	HistoryManager history;
		public static	TutorialManager tutorials;
		public static	PlayDialogs dialogs;
		public static	Environment	environment;
		
		public static void Init()
		{
			// Screen.dpi is 0 when the platform cannot report it, so 160 is used instead, which
			// keeps the DPI division in PlayGame defined.
			DPI = Screen.dpi == 0 ? 160 : Screen.dpi;
		}
		
		public static void Dispose()
		{
			// exit and DPI are left as they are.
			game			=	null;
			ui				=	null;
			camera			=	null;
			level			=	null;
			audio			=	null;
			history			=	null;
			tutorials		=	null;
			dialogs			=	null;
			environment		=	null;
		}
	}
}
