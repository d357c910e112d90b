using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Facebook.Unity;
using GoogleMobileAds.Api;
using Prime31;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does, on empty saved data, and plays commands through it.
/// </summary>
public static class Play
{
	public static void Start(params string[] options)
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Application.dataPath = Path.Combine(Application.persistentDataPath, "data");
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Application.OpenedUrls.Clear();
		EtceteraAndroid.Toasts.Clear();
		// What a device keeps for the whole run the stand-ins keep for the test run: each test starts anew.
		typeof(FB).GetProperty("IsLoggedIn").SetValue(null, false);
		typeof(RewardBasedVideoAd).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		GoogleAnalyticsV4.Events.Clear();
		GoogleAnalyticsV4.Screens.Clear();
		UnityEngine.Random.InitState(1);
		Restart(options);
	}

	/// <summary>Starts the game again on the same saved data.</summary>
	public static void Restart(params string[] options)
	{
		Host.Reset();
		Scene.Register(options);
		Host.LoadScene(0);
		Host.Run(0.1f);
	}

	/// <summary>From the menu into level N's race, past the booster panel, riders running; returns the view.</summary>
	public static string Race(int level = 1)
	{
		Start();
		PastNamePrompt();
		PlayerPrefs.SetInt("UnlockedLevel", level);
		return Do("click Play", "click Level_0" + level + "_Btn", "click LevelUnlockedHUD/Play", "wait 1", "click Booster_HUD/Close", "wait 0.6");
	}

	/// <summary>Runs the commands and returns the view after the last.</summary>
	public static string Do(params string[] commands)
	{
		foreach (string c in commands) Commands.Execute(c);
		return Commands.View();
	}

	/// <summary>Runs frames a millisecond apart (a web answer or a relay packet comes while frames go on), eachFrame
	/// before each, until the condition holds; fails when that much game time passes first.</summary>
	public static void Until(Func<bool> done, float seconds = 100, Action eachFrame = null)
	{
		for (float t = 0; t < seconds && !done(); t += Host.FrameTime)
		{
			if (eachFrame != null) eachFrame();
			Thread.Sleep(1);
			Host.Frame();
		}
		Assert.True(done(), Commands.View());
	}

	/// <summary>Leaves the first run behind: the name prompt cancelled.</summary>
	public static void PastNamePrompt() { Do("click Cancel"); }
}
