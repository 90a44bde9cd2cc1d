/*
 * Stores one language's strings as a ScriptableObject asset holding key–value entries. Get looks
 * up a key and returns its value. LocalizerLanguagePair holds a single text for a given language.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CymeLio.Localization
{
	[System.Serializable]
	public class LocalizerLanguage : ScriptableObject
	{
		public SystemLanguage	language;
		public List<LanguageKeyPair> strings = new List<LanguageKeyPair>();


		public string Get(string pKey)
		{
			string r = null;
			// The search is linear and returns the earliest matching entry, so a duplicate key
			// never reaches the later entries. A key with no entry leaves r null.
			LanguageKeyPair oPair = strings.Find( delegate(LanguageKeyPair oFind) { return (oFind.key == pKey); });
			if(oPair != null)
			{
				r = oPair.value;
			}
			return r;
		}


		[System.Serializable]
		public class LanguageKeyPair
		{
			public string key;
			public string value;

			public LanguageKeyPair(string pKey, string pValue)
			{
				key = pKey;
				value = pValue;
			}
		}

	}

	[System.Serializable]
	public class LocalizerLanguagePair
	{
		public SystemLanguage language;
		public string text;
	}

}
