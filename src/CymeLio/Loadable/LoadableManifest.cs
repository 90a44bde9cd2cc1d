/*
 * Holds a manifest version, the loadable items and per-bundle version records, and converts them
 * to and from newline-separated text. Parse reads the version from the first line and items from
 * the third line on. It then calls Bundles_Parse with the second line, which rebuilds the bundle
 * list from the sorted items and applies the versions recorded on that line. ToString writes the
 * same layout for Parse to read back. GetFromTags filters items by tag, and CopyMeta carries
 * version data over from another manifest.
 */
using UnityEngine;

using System;
using System.Collections.Generic;


namespace CymeLio.Loadable
{
	public class LoadableManifest
	{
		//-----------------------------------------------------------
			private const string 	DELIMITER				= "\n";
			private const string 	DELIMITER_BUNDLES_META	= ":";
			
			public const string 	NAME					= "Manifest";
			public const string 	PATH_STAGING 			= "_loadablemanifeststaging";
		
			public const TextureHelper.OutputFormat	MULTIRES_FORMAT				= TextureHelper.OutputFormat.PNG;
		//-----------------------------------------------------------	
		//-----------------------------------------------------------
		
		//-----------------------------------------------------------
			public int 								version;
			//-----------------------------------------------------------
			//-----------------------------------------------------------
			public List<LoadableManifestItem> 		items		= new List<LoadableManifestItem>();
			//-----------------------------------------------------------
			//-----------------------------------------------------------
			public List<LoadableManifestBundle> 	bundles 	= new List<LoadableManifestBundle>();
		//-----------------------------------------------------------
		
		public override string ToString ()
		{
			int i;
			// Example: version 3 with bundles "ui" v2 and "fx" v1 gives "3\nui,2:fx,1" followed by
			// one line per item. With no bundles, the second line is empty but still present.
			string xString			= version.ToString();

			string[] xBundleMetas	= new string[bundles.Count];
			for (i = 0; i < bundles.Count; i++)
			{
				xBundleMetas[i]		= bundles[i].meta;
			}
		
			xString += 	DELIMITER + string.Join(DELIMITER_BUNDLES_META, xBundleMetas);
			
			for(i = 0; i < items.Count; i++)
			{
				xString += 	DELIMITER + items[i].ToString();
			}
			
			return xString;
		}
		
		public LoadableManifestItem[] GetFromTags(string[] pTags, TagQueryType pQueryType)
		{
			int i, ii;
			List<LoadableManifestItem> xFindings	= new List<LoadableManifestItem>();
			int xQueryCount							= 0;
			
			for(i = 0; i < items.Count; i++)
			{
				xQueryCount	= 0;
				
				for(ii = 0; ii < pTags.Length; ii++)
				{
					xQueryCount += (items[i].tags.Contains(pTags[ii]) ? 1 : 0);
					
					if(pQueryType == TagQueryType.Any && xQueryCount > 0)
						break;
				}
				
				// Any matches when at least one requested tag is present, and All when every one
				// is. With an empty pTags, Any matches nothing and All matches every item, because
				// a count of 0 equals the length.
				if((pQueryType == TagQueryType.Any && xQueryCount > 0) || (pQueryType == LoadableManifest.TagQueryType.All && xQueryCount == pTags.Length))
				{
					xFindings.Add(items[i]);
				}
			}
			
			return xFindings.ToArray();
		}
		
		public void Sort()
		{
			items.Sort(Sort_Type);
		}
		
		/// <summary>
		/// Orders by location (Resources before Bundle, by enum value), then items without a bundle
		/// name before those with one, then by bundle name, then by uid. This ordering keeps each
		/// bundle's items contiguous for Bundles_Parse.
		/// </summary>
		private int Sort_Type(LoadableManifestItem pA, LoadableManifestItem pB)
		{
			int xSort	= pA.location.CompareTo(pB.location);
			
			if(xSort == 0)
			{
				if(pA.bundle == null && pB.bundle == null)
				{
					xSort = 0;
				}
				else if(pA.bundle == null && pB.bundle != null)
				{
					xSort = -1;
				}
				else if(pA.bundle != null && pB.bundle == null)
				{
					xSort = 1;
				}
				else
				{
					xSort = pA.bundle.CompareTo(pB.bundle);
				}
			}
			
			if(xSort == 0)
			{
				xSort = pA.uid.CompareTo(pB.uid);
			}
			
			return xSort;
		}
		
		/// <summary>
		/// Copies the version and, for each bundle uid also present here, that bundle's version and
		/// multires flag. It returns true when at least one bundle of pManifest has no match here;
		/// such bundles are not added.
		/// </summary>
		public bool CopyMeta(LoadableManifest pManifest)
		{
			bool yes 	= false;
			
			version = pManifest.version;
			
			for(int i = 0; i < pManifest.bundles.Count; i++)
			{
				LoadableManifestBundle xBundle = bundles.Find(delegate(LoadableManifestBundle oFind)
				{
					return oFind.uid == pManifest.bundles[i].uid;
				});
				
				if(xBundle != null)
				{
					xBundle.version		= pManifest.bundles[i].version;
					xBundle.uid			= pManifest.bundles[i].uid;
					xBundle.multires	= pManifest.bundles[i].multires;
				}
				else
				{
					yes = true;
				}
			}
			
			return yes;
		}
		
		public void Bundles_Parse(string pMetaData = null)
		{
			int i;
			string xName;
			LoadableManifestBundle xBundle 	= null;
			
			// Sorting places one bundle's items side by side, so a new record starts only when the
			// name changes. For example, items in bundles a, b, a read a, a, b after sorting and
			// give two records.
			items.Sort(Sort_Type);
			
			bundles				= new List<LoadableManifestBundle>();
			xName				= null;
			
			for(i = 0; i < items.Count; i++)
			{
				if(items[i].location == LoadableManifestItem.Location.Bundle && xName != items[i].bundle)
				{
					xName 		= items[i].bundle;	
				
					xBundle		= new LoadableManifestBundle(	xName, 
																0, 
																false);
						
					bundles.Add(xBundle);
				}
				
				// A bundle becomes multires if any of its items is. Every record starts at version
				// 0 until the metadata line overrides it.
				if(items[i].location == LoadableManifestItem.Location.Bundle && xBundle != null && items[i].multires && !xBundle.multires)
				{
					xBundle.multires = true;
				}
			}
			
			if(pMetaData != null)
			{
				// Entries look like "uid,version" joined by ':'. Entries naming a bundle that has
				// no items are ignored.
				string[] metas	= pMetaData.Split(new string[] {DELIMITER_BUNDLES_META}, StringSplitOptions.RemoveEmptyEntries);

				//
				//	Find bundles that match and assign version
				//	
				for(i = 0; i < metas.Length; i++)
				{
					xBundle = LoadableManifestBundle.FromMeta(metas[i]);

					int index = bundles.FindIndex(delegate(LoadableManifestBundle oFind)
					{
						return oFind.uid == xBundle.uid;
					});

					if(index >= 0)
					{
						bundles[index].meta = xBundle.meta;
					}
				}
			}
		}
		
		public static LoadableManifest Parse(string pData)
		{
			LoadableManifest xReturn 	= null;
		
			if(pData != null)
			{
				// Lines are split on "\n" only, and item lines that fail to parse are skipped. A
				// non-numeric first line still returns a manifest, empty and at version 0.
				string[] lines			= pData.Split(new string[] {DELIMITER}, StringSplitOptions.None);
			
				if(lines.Length > 0)
				{
					xReturn 			= new LoadableManifest();
				
					if(int.TryParse(lines[0], out xReturn.version))
					{
						for(int i = 2; i < lines.Length; i++)
						{
							LoadableManifestItem oItem = LoadableManifestItem.Parse(lines[i]);

							if(oItem != null)
							{
								xReturn.items.Add(oItem);
							}
						}
						
						xReturn.Bundles_Parse(lines[1]);
					}
				}
			}
			
			return xReturn;
		}
		
		public enum TagQueryType
		{
			All,
			Any
		}
	}
}
