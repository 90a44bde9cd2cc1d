/*
 * Static access point for the map scene: dialog names, plus the dialog manager and UI that those
 * components assign in their Awake. Clear resets only the dialogs reference.
 */
using UnityEngine;
using CymeLio.Dialogs;

namespace BrivoMex
{
	public class MapGlobal
	{
		// Dialog
		public const string DIALOGS_LEVEL	= "LEVEL";
		public const string DIALOGS_LOCK = "STAR LOCK";

		public static MapDialogs dialogs;

		public static MapUI ui;
		
		// Initialization
		
		public static void Init ()
		{
			
		}

		public static void Clear ()
		{
			dialogs = null;
		}
	}
}
