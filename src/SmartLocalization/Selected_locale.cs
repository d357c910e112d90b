using UnityEngine;

namespace SmartLocalization
{
	/// <summary>
	/// The game's language and the texts in it. pInstance is created on first access
	/// and kept by DontDestroyOnLoad, so no scene object is needed.
	/// </summary>
	public class Selected_locale : KeptInstance<Selected_locale>
	{
		public const string DefaultLanguage = "en";

		public static Selected_locale pInstance
		{
			get { return Instance; }
		}

		private LanguageManager languageManager;

		/// <summary>
		/// Texts of the default language, loaded on first use.
		/// </summary>
		public LanguageManager thisLanguageManager
		{
			get
			{
				if (languageManager == null)
					languageManager = new LanguageManager(DefaultLanguage);
				return languageManager;
			}
		}

		/// <summary>
		/// Treats the label's text as a key and replaces it with that key's text; a key with no
		/// text leaves the label as it is.
		/// </summary>
		public void OnValueChangeLocale(UILabel label)
		{
			if (label == null || string.IsNullOrEmpty(label.text))
				return;
			string value = thisLanguageManager.GetTextValue(label.text);
			if (!string.IsNullOrEmpty(value))
				label.text = value;
		}
	}
}
