/*
 * Serializable data for one tutorial: its uid, which marks it as seen, the dialog to open, and
 * named asset references.
 */
using System;
using System.Collections.Generic;
using CymeLio.Dialogs;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BrivoMex
{
	[Serializable]
	public class TutorialDialogRefernce
	{
		public string name;
		public GameObject asset;
	}

	[Serializable]
	public class TutorialDialogSource
	{
		[CymeLio.UID] public string uid;
		public Dialog source;
		public List<TutorialDialogRefernce> references;
	}
}
