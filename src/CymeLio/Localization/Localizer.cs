/*
 * Loads one language asset from Resources and answers text lookups from it. Init restores a
 * language saved in PlayerPrefs, or otherwise uses the system language. Load falls back to
 * defaultLanguage when the choice is not in supportedLanguages. Set switches language at runtime,
 * saves the choice and raises EVENT_REFRESH so listeners can re-read their text. OnDestroy unloads
 * the asset.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace CymeLio.Localization
{
	public class Localizer : MonoBehaviour 
	{
		private const string 	DEBUG_SYMBOL 		= "*";
	
		public static Localizer instance;
		
		public  const string 	EVENT_REFRESH		= "LOCALIZER REFRESH";
		
		public const string 	PLAYERPREFS_NAME 	= "LANGUAGE";
		
		public string			googleDocsURL;
		
		public 	string			resourcesPath		= "Localization";

		public string			languageNameKey 	= "LANGUAGE_NAME";
		
		public SystemLanguage 	defaultLanguage		= SystemLanguage.English;
		
		[HideInInspector]
		public List<LanguageHeader> supportedLanguages = new List<LanguageHeader>();
		
	#region Variables
		private 	SystemLanguage 		languageType	= SystemLanguage.English;
		
		public 	bool				debug;

		private LocalizerLanguage 		language;
		private bool					languageSet;
	#endregion

		void Awake()
		{
			Init();
		}
		
		void OnDestroy()
		{
			supportedLanguages.Clear();
			supportedLanguages = null;
			
			Flush();
		}

		private void Init()
		{
			if(PlayerPrefs.HasKey(PLAYERPREFS_NAME))
			{
				languageType 	= (SystemLanguage)PlayerPrefs.GetInt(PLAYERPREFS_NAME);
				languageSet		= true;
			}
			
			SystemLanguage currentLanguage = GetLanguage();

			// instance is assigned on every Init with no check, so the most recently woken
			// Localizer is the shared one.
			instance = this;
			
			Load(currentLanguage);
		}
		
		public SystemLanguage GetLanguage()
		{
			// After a successful Load, languageSet is true, so this returns the language actually
			// loaded; before that, it returns the system language.
			return languageSet ? languageType : Application.systemLanguage;
		}

		public void Set(SystemLanguage pLanguage)
		{
			Load(pLanguage);
			
			// The requested language is stored even when Load fell back to the default, so the
			// next start requests it again.
			PlayerPrefs.SetInt(PLAYERPREFS_NAME, (int)pLanguage);
			
			EventManager.Call(EVENT_REFRESH, pLanguage);
		}
		
		public string GetLanguagePath(SystemLanguage pLanguage)
		{
			// For example, French with the default resourcesPath gives "Localization/French".
			return resourcesPath + "/" + pLanguage.ToString();
		}

		private void Load(SystemLanguage pLanguage)
		{
			SystemLanguage current = pLanguage;

			LanguageHeader result = supportedLanguages.Find (
					delegate(LanguageHeader oFind) 
					{
						return oFind.language == pLanguage;
					});

			// A language missing from supportedLanguages loads defaultLanguage instead. If that
			// asset is absent too, language becomes null and Get returns "<NO DATA>".
			if(result == null)
			{
				current = defaultLanguage;
			}

			language	= Resources.Load<LocalizerLanguage>(GetLanguagePath(current));
			
			if(language != null)
			{
				languageSet = true;
				languageType = current;
			}
			else
			{
				Debug.LogError("LOCALIZER: No language found. Critical Error!");
			}
		}
		
		public string Get(string pKey)
		{
			string reply = "<NO DATA>";
			
			if(language != null)
			{
				string loaded = language.Get(pKey);
				
				if(loaded != null)
				{
					// Debug mode replaces every character except spaces and newlines with the
					// debug symbol, so "Hi you" becomes "** ***".
					reply = debug ? SwapChars(loaded, DEBUG_SYMBOL) : loaded;
				}
			}

			return reply;
		}

		private string SwapChars(string pValue, string pReplaceWith)
		{
			string result		= string.Empty;

			for(int i = 0; i < pValue.Length; i++)
			{
				string current	= pValue.Substring(i, 1);
				result			+= current == " " || current == "\n" ? current : pReplaceWith;
			}

			return result;
		}
		
		private void Flush()
		{
			if(language != null)
			{
				Resources.UnloadAsset(language);
				language = null;
			}
		}

		public string ParseDynamic(LocalizerDynamicGroup pDynamic, string pFallbackKey = null)
		{
			string result	= null;
			
			if(pDynamic != null && pDynamic.languages.Count > 0)
			{
				result = pDynamic.Parse();
			}
		
			// The fallback key is used when the group is null, has no entries, or yields an empty
			// string.
			if(string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(pFallbackKey))
			{
				result = Get(pFallbackKey);
			}
			
			return result;
		}
		
	#region Extensions
		public static bool FindLanguage(string pString, out SystemLanguage pLaunguage)
		{
			bool result 		= false;
			pLaunguage 			= 0;

			// Matching is case-insensitive against SystemLanguage names, so " french " finds
			// French. With no match, the out value stays 0 and the result is false.
			string input		= pString.Trim().ToLower();
			
			string[] languageNames = Enum.GetNames(typeof(SystemLanguage));
			SystemLanguage[] languageValues = (SystemLanguage[])Enum.GetValues(typeof(SystemLanguage));
			
			for(int i = 0; i < languageNames.Length; i++)
			{
				string current = languageNames[i].Trim().ToLower();
				
				if(current == input)
				{
					pLaunguage	= languageValues[i];
					result		= true;
					break;
				}
			}
			
			return result;
		}
		
	#endregion

		[Serializable]
		public class LanguageHeader
		{
			public SystemLanguage			language;
			public string					title;
			
			public LanguageHeader(SystemLanguage pLanguage, string pTitle)
			{
				language 	= pLanguage;
				title 		= pTitle;
			}
		}
	}
}
