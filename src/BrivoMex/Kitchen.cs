/*
 * Kitchen scene root: it runs KitchenGlobal.Init after the base Awake, and clears KitchenGlobal's
 * static references after the base teardown on destroy.
 */
using UnityEngine;
using CymeLio.Scenes;
using BrivoMex.Data;
using CymeLio.Localization;

namespace BrivoMex
{
	public class Kitchen : CymeLio.Scenes.Scene
	{
		public override void Awake()
		{
			base.Awake();
			KitchenGlobal.Init();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			KitchenGlobal.Dispose();
		}

		protected override void Load_Complete()
		{
			base.Load_Complete();
		}
	}
}
