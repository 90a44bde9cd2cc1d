/*
 * Dialog manager for the map scene that publishes itself as MapGlobal.dialogs right after its base
 * Awake has run.
 */
using UnityEngine;
using CymeLio.Dialogs;

namespace BrivoMex
{
	[System.Serializable]
	public class MapDialogs : DialogManager
	{
		protected override void Awake ()
		{
			base.Awake ();

			MapGlobal.dialogs = this;
		}
	}
}
