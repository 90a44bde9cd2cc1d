/*
 * Serializable platform-to-string pair; PlatformServices.ParseProperty picks the entry matching
 * the current platform.
 */
using UnityEngine;

namespace BrivoMex.Platforms
{
	[System.Serializable]
	public class PlatformProperty
	{
		public Platform platform;
		public string property;


		public PlatformProperty()
		{
		}


		public PlatformProperty(Platform pPlatform, string pProperty)
		{
			this.platform = pPlatform;
			this.property = pProperty;
		}
	}
}
