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
		Host.Reset();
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
		Scene.Register(options);
		Host.LoadScene(0);
		Host.Run(0.1f);
	}

	/// <summary>Runs the commands and returns the view after the last.</summary>
	public static string Do(params string[] commands)
	{
		foreach (string c in commands) Commands.Execute(c);
		return Commands.View();
	}

	/// <summary>Runs frames a millisecond apart until the condition holds, as a web answer comes while frames go on; false after 5000.</summary>
	public static bool Until(Func<bool> done)
	{
		for (int i = 0; i < 5000; i++, Thread.Sleep(1), Host.Frame())
			if (done()) return true;
		return false;
	}

	/// <summary>Leaves the first run behind: the name prompt cancelled.</summary>
	public static void PastNamePrompt() { Do("click Cancel"); }
}
