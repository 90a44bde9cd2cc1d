/*
 * Records one bundle's uid, version and multires flag, and converts uid and version to and from a
 * "uid,version" meta string such as "ui,3".
 */
using UnityEngine;

using System;

namespace CymeLio.Loadable
{
	public class LoadableManifestBundle
	{
		private const string 	DELIMITER	= ",";
		
		public string 	uid;
		public int		version;
		public bool 	multires;
		
		public LoadableManifestBundle()
		{
			
		}
		
		public LoadableManifestBundle(string pUid, int pVersion = 0, bool pMultiRes = false)
		{
			uid			= pUid;
			version		= pVersion;
			multires	= pMultiRes;
		}

		
		#region Getters/Setters

			public string meta
			{
				get
				{ 
					return uid + DELIMITER + version.ToString();
				}
				
				set
				{ 
					// Only a string with exactly one comma is applied; anything else leaves the
					// fields unchanged. A non-integer version makes int.Parse throw.
					if(value != null && value != string.Empty && value.Contains(DELIMITER))
					{
						string[] parts = value.Split(new string[] {DELIMITER}, StringSplitOptions.None);

						if(parts.Length == 2)
						{
							uid		= parts[0].Trim();
							version	= int.Parse(parts[1].Trim());
						}
					} 
				}
			}
			
			public string fileName
			{
				get 
				{ 
					// For example, uid "UI" at a quality named "High" gives "ui.high" when
					// multires, and "ui" otherwise.
					return (uid + (multires ? "." + QualityManager.instance.profile.quality.name : string.Empty)).ToLower();
				}
			}
			
		#endregion
		
		public static LoadableManifestBundle FromMeta(string pMetaData)
		{
			return new LoadableManifestBundle()
			{
				meta = pMetaData
			};
		}
	}
}
