/*
 * Map scene root: it initializes MapGlobal after the base Awake, and clears it after the base
 * teardown on destroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CymeLio.Scenes;
using BrivoMex.Data;
using BrivoMex.Platforms;
using CymeLio;

namespace BrivoMex
{
	public class Map : CymeLio.Scenes.Scene 
	{
		public override void Awake()
		{
			base.Awake();
			MapGlobal.Init();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			MapGlobal.Clear();
		}
	}
}
