/*
 * Keeps the screen awake and forwards each scene load and game event to a GoogleAnalyticsV4
 * component on the same GameObject, exposing itself through a static instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class Analytics : MonoBehaviour 
{
	private GoogleAnalyticsV4 googleAnalytics;

	private static Analytics mInstance = null;
	/// <summary>
	/// Stays null until Start runs, so callers before then get null.
	/// </summary>
	public static Analytics pInstance {
		get {
			return mInstance;
		}
	}
	// Use this for initialization
	void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		Debug.Log ("Analytics Script Start");
		mInstance = this;
		DontDestroyOnLoad (this);
		googleAnalytics = this.gameObject.GetComponent("GoogleAnalyticsV4") as GoogleAnalyticsV4;
		DontDestroyOnLoad (googleAnalytics);
	}

	public string GetAndroidBundleVersion ()
	{
		return googleAnalytics.bundleVersion;
	}

	void OnLevelWasLoaded(int level)
	{
		Debug.Log ("Loaded  : " + Application.loadedLevelName);
		// Records each newly loaded scene as a screen view under its scene name.
		googleAnalytics.LogScreen(Application.loadedLevelName);
	}

	public void LogEvent (string category, string action, string label, int value)
	{
        Debug.Log("Log Event  : " + label);
		googleAnalytics.LogEvent (category, action, label, value);
	}

}
