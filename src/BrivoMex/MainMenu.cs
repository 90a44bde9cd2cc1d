/*
 * Main menu scene root: it runs MainMenuGlobal.Init after the base Awake, and clears
 * MainMenuGlobal after the base teardown.
 */
using UnityEngine;
using CymeLio.Scenes;

namespace BrivoMex
{
	public class MainMenu : Scene 
	{
		public override void Awake()
		{
			base.Awake();
			MainMenuGlobal.Init();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			MainMenuGlobal.Clear();
		}

	}
}
