/*
 * Describes one level: its scene, position, and gameplay flags.
 */
using UnityEngine;
using CymeLio.Localization;

namespace BrivoMex.Data
{
	[System.Serializable]
	public class DataLevel
	{
		public string													name;
		public string													scene;
		public int														starLock;
		
		[Header("Indexs")]
		public int														index;
		public int														chapter;
		
		[Header("Properties")]
		public int														undos;
		public bool														jellySpace;
		public bool														thingsCanFall = true;

		/// <summary>
		/// The title falls back to "???" when there is no localizer instance or no entry for the
		/// key.
		/// </summary>
		public string													title			{ get { string t = Localizer.instance != null ? Localizer.instance.Get(name + " TITLE") : null;	return t != null ? t : "???"; }}

		/// <summary>
		/// Only the scene is set; thingsCanFall still starts true from its initializer.
		/// </summary>
		public DataLevel(string pScene)
		{
			scene = pScene;
		}
	}
}
