/*
 * Checks the Localizer's language choice, fallback, debug masking and label refresh, using
 * LocalizerLanguage tables registered as resources under Localization/ plus the language name.
 * Language registers a one-key table, NewLocalizer adds a Localizer that supports the given
 * languages, and Pair builds one entry of a LocalizerDynamicGroup.
 */
using System.Collections.Generic;
using CymeLio.Localization;
using TMPro;
using UnityEngine;
using Xunit;

namespace BrivoMex.Tests
{
	public class LocalizationTests : EngineTest
	{
		static void Language(SystemLanguage pLanguage, string pKey, string pValue)
		{
			LocalizerLanguage _language = ScriptableObject.CreateInstance<LocalizerLanguage>();
			_language.language = pLanguage;
			_language.strings.Add(new LocalizerLanguage.LanguageKeyPair(pKey, pValue));
			Engine.RegisterResource("Localization/" + pLanguage, _language);
		}

		static Localizer NewLocalizer(params SystemLanguage[] pSupported)
		{
			Localizer _localizer = new GameObject("localizer").AddComponent<Localizer>();
			foreach (SystemLanguage _l in pSupported) _localizer.supportedLanguages.Add(new Localizer.LanguageHeader(_l, _l.ToString()));
			return _localizer;
		}

		static LocalizerLanguagePair Pair(SystemLanguage pLanguage, string pText)
		{
			return new LocalizerLanguagePair { language = pLanguage, text = pText };
		}

		[Fact]
		public void LocalizerFallsBackToDefaultAndLabelsRerenderAfterSet()
		{
			Language(SystemLanguage.English, "HELLO", "Hello");
			Language(SystemLanguage.French, "HELLO", "Bonjour");
			// German is saved as the preference but is not supported, so the localizer settles on
			// English.
			PlayerPrefs.SetInt(Localizer.PLAYERPREFS_NAME, (int)SystemLanguage.German);
			Localizer _localizer = null;
			TextMeshPro _label = null;
			Engine.Build(() =>
			{
				_localizer = NewLocalizer(SystemLanguage.English, SystemLanguage.French);
				LocalizerTMPro _text = new GameObject("label").AddComponent<LocalizerTMPro>();
				_text.languageKey = "HELLO";
				_label = _text.GetComponent<TextMeshPro>();
			});
			Engine.Step(0.02f);

			Assert.Equal(SystemLanguage.English, _localizer.GetLanguage());
			Assert.Equal("Hello", _label.text);
			Assert.Equal("<NO DATA>", _localizer.Get("MISSING"));
			LocalizerDynamicGroup _group = new LocalizerDynamicGroup { languages = new List<LocalizerLanguagePair> { Pair(SystemLanguage.German, "Hallo"), Pair(SystemLanguage.French, "Salut") } };
			// The group has no English entry, yet with English active Parse returns the German
			// text; after the switch to French it returns the French entry.
			Assert.Equal("Hallo", _group.Parse());

			_localizer.Set(SystemLanguage.French);
			Assert.Equal("Bonjour", _label.text);
			Assert.Equal("Salut", _group.Parse());
			Assert.Equal((int)SystemLanguage.French, PlayerPrefs.GetInt(Localizer.PLAYERPREFS_NAME));

			Object.Destroy(_label.gameObject);
			Engine.Step(0.02f);
			_localizer.Set(SystemLanguage.English);
			// A destroyed label no longer re-renders, so it keeps the text from before the switch
			// back to English.
			Assert.Equal("Bonjour", _label.text);
			Assert.Empty(Engine.exceptions);
		}

		[Fact]
		public void MissingLanguageDebugMaskFallbackKeyAndLanguageNames()
		{
			Localizer _localizer = NewLocalizer();
			Assert.Equal("<NO DATA>", _localizer.Get("HELLO"));

			Language(SystemLanguage.English, "HELLO", "Hi you\nok");
			// Japanese has no registered table, so Get falls back to the English string.
			_localizer.Set(SystemLanguage.Japanese);
			Assert.Equal("Hi you\nok", _localizer.Get("HELLO"));
			_localizer.debug = true;
			// Debug mode masks each character with an asterisk but keeps spaces and newlines.
			Assert.Equal("** ***\n**", _localizer.Get("HELLO"));
			_localizer.debug = false;

			LocalizerDynamicGroup _empty = new LocalizerDynamicGroup { languages = new List<LocalizerLanguagePair>() };
			// An empty group falls back to the given key's string, and to null when no key is
			// given.
			Assert.Equal("Hi you\nok", _localizer.ParseDynamic(_empty, "HELLO"));
			Assert.Null(_localizer.ParseDynamic(_empty));

			SystemLanguage _found;
			// Matching ignores case and surrounding spaces; an unknown name returns false.
			Assert.True(Localizer.FindLanguage(" chineseSIMPLIFIED ", out _found));
			Assert.Equal(SystemLanguage.ChineseSimplified, _found);
			Assert.False(Localizer.FindLanguage("Klingon", out _found));
		}
	}
}
