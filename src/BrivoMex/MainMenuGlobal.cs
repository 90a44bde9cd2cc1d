/*
 * Static slot for the main menu UI, filled by MainMenuUI on wake and nulled by Clear.
 */
using UnityEngine;
using CymeLio;

namespace BrivoMex
{
	public class MainMenuGlobal
	{
		public static MainMenuUI ui;

		public static void Init()
		{
			
		}

		public static void Clear()
		{
			ui = null;
		}

	}
}
