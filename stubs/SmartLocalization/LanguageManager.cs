// Stand-in for Smart Localization: a language manager holding English only, whose text for a key
// is the key itself (the game's keys are its English texts). Not the plug-in's code.
using System.Globalization;
using UnityEngine;

namespace SmartLocalization {
	public class SmartCultureInfo {
		public string languageCode;
		public string englishName;

		public SmartCultureInfo(string languageCode, string englishName) {
			this.languageCode = languageCode;
			this.englishName = englishName;
		}
	}

	public class LanguageManager {
		static LanguageManager instance;
		public static LanguageManager Instance {
			get { if (instance == null) instance = new LanguageManager(); return instance; }
		}

		readonly SmartCultureInfo english = new SmartCultureInfo("en", "English");

		// The system's UI language when it is one held here, else null.
		public SmartCultureInfo GetSupportedSystemLanguage() {
			string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			return code == english.languageCode ? english : null;
		}

		// English is the only language held, so it stays the current one.
		public void ChangeLanguage(SmartCultureInfo culture) {
			if (culture == null || culture.languageCode != english.languageCode)
				Debug.Log("SmartLocalization: language not available: " + (culture == null ? "null" : culture.languageCode));
		}

		public string GetTextValue(string key) {
			return key;
		}
	}
}
