/*
 * Dialog manager for the play scene; it registers itself as PlayGlobal.dialogs during Awake, after
 * base setup.
 */
using UnityEngine;
using CymeLio.Dialogs;

namespace BrivoMex
{
	[System.Serializable]
	public class PlayDialogs : DialogManager 
	{
		// Use this for initialization
		protected override void Awake () 
		{	
			base.Awake ();
			
			PlayGlobal.dialogs = this;
		}
	}
}
