// Stand-in for the SmartLocalization plugin's LanguageManager: reads one language's text file and
// answers GetTextValue(key).
//
// The text file is the asset Resources.Load("Localization/<code>") as TextAsset (for example
// "Localization/en", shipped as Resources/Localization/en.txt). Format: one
// "key=value" per line; the key is everything before the first '=', both sides are trimmed; blank
// lines and lines starting with '#' are skipped. A later line with the same key wins.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		public LanguageManager(string languageCode)
		{
			TextAsset file = Resources.Load("Localization/" + languageCode) as TextAsset;
			if (file == null)
			{
				Console.WriteLine("[Localization] no text file for language " + languageCode);
				return;
			}
			foreach (string line in file.text.Split('\n'))
			{
				string l = line.Trim();
				int eq = l.IndexOf('=');
				if (l.Length == 0 || l.StartsWith("#") || eq <= 0)
					continue;
				texts[l.Substring(0, eq).Trim()] = l.Substring(eq + 1).Trim();
			}
		}

		// A missing key answers the key itself, so a label keeps showing its own text.
		public string GetTextValue(string key)
		{
			string value;
			return key != null && texts.TryGetValue(key, out value) ? value : key;
		}
	}
}
