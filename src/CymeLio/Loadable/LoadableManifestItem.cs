/*
 * Describes one loadable asset: where it lives, whether it has per-quality variants, its tags,
 * source GUID, output extension and bundle. It converts to and from one colon-separated manifest
 * line.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace CymeLio.Loadable
{
	[Serializable()]
	public class LoadableManifestItem
	{
		private const string DELIMITER			= ":";
		private const string DELIMITER_TAGS		= ",";
		
		public Location						location;
		public string						uid;
		public bool 						multires;
		public string						bundle;
		
		public string						assetGUID;
		public string						outputExtension;
		
		public List<string>					tags = new List<string>();

		public LoadableManifestItem()
		{
			
		}
		
		public LoadableManifestItem(Location pType, string pPath, bool pMultires = false)
		{
			location 		= pType;
			uid				= pPath;
			multires		= pMultires;
			bundle			= null;
			tags			= new List<string>();
		}
		
		/// <summary>
		/// ID:LOCATION:MULTIRES:TAGS,TAGS:ASSETGUID:OUTPUTEXTENSION:BUNDLENAME
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString ()
		{
			// Location is written as its enum number and multires as 1 or 0. The bundle field is
			// appended only for Bundle items, so Resources lines have six fields and bundle lines
			// have seven.
			string xString = uid + DELIMITER + ((int)location).ToString() + DELIMITER + (multires ? "1" : "0") + DELIMITER + string.Join(DELIMITER_TAGS, tags.ToArray()) + DELIMITER + assetGUID + DELIMITER + outputExtension;

			switch (location)
			{
				case Location.Bundle:
					xString += DELIMITER + bundle;
					break;
			}
			
			return xString;
		}
		
		public static LoadableManifestItem Parse(string pData)
		{
			LoadableManifestItem xReturn	= null;

			if(pData != null)
			{
				string[] parts		= pData.Split(new string[] {DELIMITER}, StringSplitOptions.None);
				
				// Fewer than six fields gives null, which the manifest's Parse skips. Example:
				// "hero:1:0:ui,big:g1:png:chars" gives a Bundle item in "chars" tagged ui and big.
				// A non-numeric location or multires field makes int.Parse throw.
				if(parts.Length >= 6)
				{
					xReturn 			= new LoadableManifestItem();

					xReturn.uid			= parts[0];
					xReturn.location	= (Location)int.Parse(parts[1]);
					xReturn.multires	= int.Parse(parts[2]) > 0;
					xReturn.tags		= new List<string>(parts[3].Split(new string[] {DELIMITER_TAGS}, StringSplitOptions.RemoveEmptyEntries));
					xReturn.assetGUID	= parts[4];
					xReturn.outputExtension	= parts[5];
					
					
					if(parts.Length > 6)
					{
						xReturn.bundle	= parts[6];
					}
				}
			}
			
			return xReturn;
		}
		
		public enum Location
		{
			Resources,
			Bundle
		}
	}
}
