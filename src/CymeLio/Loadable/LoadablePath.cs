/*
 * Pairs a server path with its platform tags; the manager's serverPath picks the first entry whose
 * tags include the current platform tag.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace CymeLio.Loadable
{
	[Serializable()]
	public class LoadablePath
	{
		public string				path;
		public List<string>			platfromTags = new List<string>();
		
		public LoadablePath()
		{
			
		}
		
		public LoadablePath(string pPath, string[] pPlatformTags)
		{
			path 			= pPath;
			platfromTags	= new List<string>(pPlatformTags);
		}
	}
}
