/*
 * Dialog manager that publishes itself as GlobalReference.dialogs in Awake, after the base setup
 * has run.
 */
using CymeLio.Dialogs;
using System;

namespace BrivoMex
{
	[Serializable]
	public class GlobalDialogs : DialogManager
	{
		public GlobalDialogs()
		{

		}

		protected override void Awake()
		{
			base.Awake();
			
			GlobalReference.dialogs = this;
		}
	}
}
