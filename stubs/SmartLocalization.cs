// Stand-in for the Smart Localization plug-in: it reads the game's language files,
// Languages/<code>.txt beside the program, one "key=text" a line, and starts in English.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;
	}

	public class LanguageManager
	{
		internal static LanguageManager instance;
		Dictionary<string, string> texts;

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LanguageManager();
					instance.ChangeLanguage("en");
				}
				return instance;
			}
		}

		public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

		static string FileOf(string languageCode)
		{
			return Path.Combine(System.AppContext.BaseDirectory, "Languages", languageCode + ".txt");
		}

		public void ChangeLanguage(string languageCode)
		{
			texts = File.ReadAllLines(FileOf(languageCode)).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
			CurrentlyLoadedCulture = new SmartCultureInfo { languageCode = languageCode };
		}

		public void ChangeLanguage(SmartCultureInfo culture) { ChangeLanguage(culture.languageCode); }

		public string GetTextValue(string key) { return texts.TryGetValue(key, out var text) ? text : null; }

		/// <summary>The machine's UI culture when a language file exists for it, else null.</summary>
		public SmartCultureInfo GetDeviceCultureIfSupported()
		{
			var code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			return File.Exists(FileOf(code)) ? new SmartCultureInfo { languageCode = code } : null;
		}

		/// <summary>Keeps the manager across scene loads; there is one scene here, so nothing to do.</summary>
		public static void SetDontDestroyOnLoad() { }
	}
}
