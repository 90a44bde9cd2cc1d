/*
 * Holds per-language texts. Parse returns the text for the Localizer's current language, falls
 * back to the first entry when none matches, and returns null when the list is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using CymeLio.Localization;


namespace CymeLio.Localization
{
	[Serializable()]
	public class LocalizerDynamicGroup
	{
		public List<LocalizerLanguagePair>	languages;
	
		public string Parse()
		{
			string reply = null;
			
			if(languages.Count > 0)
			{
				SystemLanguage language 		= Localizer.instance.GetLanguage();
				
				LocalizerLanguagePair result	= languages.Find(
						
						delegate(LocalizerLanguagePair oFind) 
						{
							return oFind.language == language;
						});
				
				reply = result != null ? result.text : languages[0].text;
			}
			
			return reply;
		}
	}
}
