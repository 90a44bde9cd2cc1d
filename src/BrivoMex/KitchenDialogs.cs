/*
 * Kitchen dialog manager that registers itself as KitchenGlobal.dialogs after the base Awake.
 */
using UnityEngine;
using CymeLio.Dialogs;

namespace BrivoMex
{
	public class KitchenDialogs : DialogManager
	{
		protected override void Awake()
		{
			base.Awake();
			KitchenGlobal.dialogs = this;
		}
	}
}
