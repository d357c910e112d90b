using UnityEngine;

namespace SmartLocalization
{
	/// <summary>
	/// The language the player picked, and the texts in it. pInstance is created on first access
	/// and kept by DontDestroyOnLoad, so no scene object is needed.
	/// </summary>
	public class Selected_locale : MonoBehaviour
	{
		// PlayerPrefs key holding the chosen language code; English when unset.
		public const string LanguageKey = "Language";
		public const string DefaultLanguage = "en";

		private static Selected_locale mInstance = null;
		public static Selected_locale pInstance
		{
			get
			{
				if (mInstance == null)
				{
					GameObject go = new GameObject("Selected_locale");
					mInstance = go.AddComponent<Selected_locale>();
					DontDestroyOnLoad(go);
				}
				return mInstance;
			}
		}

		private LanguageManager languageManager;

		/// <summary>
		/// Texts of the saved language, loaded on first use.
		/// </summary>
		public LanguageManager thisLanguageManager
		{
			get
			{
				if (languageManager == null)
					languageManager = new LanguageManager(SavedLanguage());
				return languageManager;
			}
		}

		void Awake()
		{
			if (mInstance == null)
			{
				mInstance = this;
				DontDestroyOnLoad(gameObject);
			}
			else if (mInstance != this)
			{
				Destroy(gameObject);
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

		string SavedLanguage()
		{
			if (PlayerPrefs.HasKey(LanguageKey) && !string.IsNullOrEmpty(PlayerPrefs.GetString(LanguageKey)))
				return PlayerPrefs.GetString(LanguageKey);
			return DefaultLanguage;
		}
	}
}
