// Stand-in for the localization plug-in's manager: the term table shipped as Resources/I2Languages.csv.
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc {
	public static class LocalizationManager {
		private static List<LanguageSource> sources;
		private static string currentLanguage;

		public static List<LanguageSource> Sources {
			get {
				if (sources == null) {
					sources = new List<LanguageSource>();
					sources.Add(new LanguageSource(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv")));
				}
				return sources;
			}
		}

		public static string CurrentLanguage {
			get {
				if (currentLanguage == null) {
					List<string> all = GetAllLanguages();
					// The table's first language is the default here, whereas I2 Localization
					// first picks a saved or device language it supports.
					currentLanguage = all.Count > 0 ? all[0] : string.Empty;
				}
				return currentLanguage;
			}
			set {
				if (GetAllLanguages().Contains(value)) {
					currentLanguage = value;
				}
			}
		}

		public static List<string> GetAllLanguages() {
			List<string> all = new List<string>();
			foreach (LanguageSource source in Sources) {
				foreach (string language in source.languages) {
					if (!all.Contains(language)) {
						all.Add(language);
					}
				}
			}
			return all;
		}
	}
}
