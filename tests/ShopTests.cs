/*
 * Checks the shop, the earn-coins tab, the rewarded video, sharing, the daily notification,
 * analytics and the in-app purchase paths through the same Play.Do commands. Outcomes are read
 * from coin counts, toasts, opened URLs, recorded analytics events and captured console output.
 * Start brings the game to the main menu with 500 coins. Captured swaps Console.Out or
 * Console.Error for a StringWriter during one action so its log lines can be counted. The
 * "offline" and "online" commands switch connectivity between steps.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>Shop, free coins, share, notification, analytics, the ad purchase handler.</summary>
public class ShopTests
{
	static void Start()
	{
		Play.Start();
		Play.PastNamePrompt();
	}

	/// <summary>
	/// Runs the action with the chosen console stream redirected and returns what it wrote; the
	/// finally block restores the old writer even if the action throws.
	/// </summary>
	static string Captured(Action run, bool stderr = false)
	{
		TextWriter was = stderr ? Console.Error : Console.Out;
		StringWriter capture = new StringWriter();
		if (stderr) Console.SetError(capture); else Console.SetOut(capture);
		try { run(); }
		finally { if (stderr) Console.SetError(was); else Console.SetOut(was); }
		return capture.ToString();
	}

	[Fact]
	public void PacksAreAnsweredUnpaidAndAPaidPackAddsItsCoins()
	{
		Start();
		Assert.Contains("Shop_HUD: \"Shop\" \"500\" [EarnTab] [Pack1000] [Pack6000] [Pack8000] [Pack10000] [Pack12000] [Back]", Play.Do("click Shop"));
		// Without payment, each of the five packs logs one purchase failure to the error stream
		// and adds no coins.
		string log = Captured(() => Play.Do("click Pack1000", "click Pack6000", "click Pack8000", "click Pack10000", "click Pack12000"), true);
		Assert.Equal(5, log.Split('\n').Count(l => l.StartsWith("OnPurchaseFailed: FAIL")));
		Assert.Equal(500, Scene.Score.coinOwned);

		string[] ids = { "tinycoinspack", "smallcoinspack", "normalcoinspack", "largecoinspack", "extralargepack" };
		int[] coins = { 1000, 6000, 8000, 10000, 12000 };
		for (int i = 0; i < ids.Length; i++)
		{
			int before = Scene.Score.coinOwned;
			// PayForTest completes a purchase of the given product ID, and each one must add its
			// pack's coins, such as 1000 for tinycoinspack.
			UnityEngine.Purchasing.UnityPurchasing.PayForTest(ids[i]);
			Assert.Equal(before + coins[i], Scene.Score.coinOwned);
		}
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void InviteLogsInFirstPaysAndWaitsADay()
	{
		Start();
		Play.Do("click Shop", "click EarnTab", "click Invite");
		Assert.True(FB.IsLoggedIn);
		// The first Invite logs in, records a login event and pays 100 coins (500 to 600); a
		// second Invite on the same day only shows a toast.
		Assert.Contains(("FaceBook ", "Login", "Login Successfully", 5L), GoogleAnalyticsV4.Events);
		Assert.Contains("\"600\"", Commands.View());
		Play.Do("click Invite");
		Assert.Equal("Try Again Tomorrow!", EtceteraAndroid.Toasts.Last());
		Assert.Equal(600, Scene.Score.coinOwned);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(-23.1)]
	[InlineData(double.NaN)]
	public void InviteWindowIs23HoursAndABadDateLetsItGo(double hours)
	{
		Start();
		// A launch date 23.1 hours back already counts as a new day, and an unparseable date lets
		// the invite pay as well.
		PlayerPrefs.SetString("LaunchDate", double.IsNaN(hours) ? "not a date" : DateTime.Now.AddHours(hours).ToString());
		Play.Do("click Shop", "click EarnTab", "click Invite");
		Assert.Equal(600, Scene.Score.coinOwned);
		Assert.DoesNotContain("Try Again Tomorrow!", EtceteraAndroid.Toasts);
	}

	[Fact]
	public void LikeAndReviewPayOnceOnlineAndToastOffline()
	{
		Start();
		// While offline, Invite, Like and Review each show a no-internet toast and pay nothing.
		Play.Do("click Shop", "click EarnTab", "offline", "click Invite", "click Like", "click Review");
		Assert.Equal(new[] { "Active internet not found!", "Active internet not found!!", "Active internet not found!!" }, EtceteraAndroid.Toasts);
		Assert.Equal(500, Scene.Score.coinOwned);

		// Like pays 1000 only once and marks the button LIKED; Review pays 200 only once (1500 to
		// 1700). Each opens one URL, two in all.
		string view = Play.Do("online", "click Like", "click Like");
		Assert.Contains("[Like] \"LIKED\"", view);
		Assert.Equal(1500, Scene.Score.coinOwned);
		Play.Do("click Review", "click Review");
		Assert.Equal(1700, Scene.Score.coinOwned);
		Assert.Equal(2, Application.OpenedUrls.Count);
		Assert.StartsWith("https://www.facebook.com/", Application.OpenedUrls[0]);
		Assert.StartsWith("market://details?id=", Application.OpenedUrls[1]);
	}

	[Fact]
	public void BackAndEscapeReturnWhereTheShopWasOpened()
	{
		Start();
		// From the menu: the Earn tab is reset on closing.
		Assert.StartsWith("Main_Menu", Play.Do("click Shop", "click EarnTab", "click Back"));
		Assert.Contains("[EarnTab] [Pack1000]", Play.Do("click Shop"));
		Assert.StartsWith("Main_Menu", Play.Do("key Escape"));

		// Over the level menu: the level menu stays, by Back or Escape.
		string view = Play.Do("click Play", "click CoinButton", "click Back");
		Assert.StartsWith("Level_Menu", view);
		Assert.DoesNotContain("Shop_HUD", view);
		view = Play.Do("click CoinButton", "key Escape");
		Assert.StartsWith("Level_Menu", view);
		Assert.DoesNotContain("Shop_HUD", view);

		// From the level menu's out-of-coins pop-up (ClearLevel): back to the main menu.
		Scene.Score.coinOwned = 50;
		Assert.Contains("OutOfCoins_HUD", Play.Do("click Level_02_Btn", "click Pay"));
		Assert.StartsWith("Main_Menu", Play.Do("click BuyCoins", "click Back"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BackFromTheRaceReturnsToTheBoosterOrGetLifePanel()
	{
		Start();
		// With no coins the turbo payment fails, and BuyCoins opens the shop marked for boosters;
		// Back returns to a running race.
		Scene.Score.coinOwned = 0;
		Play.Do("click Play", "click Level_01_Btn", "click Play", "wait 1", "click Turbo", "click Pay", "click BuyCoins");
		Assert.Equal(GameManagerScript.ShoppingType.GetBoosters, GameManagerScript.pInstance.myShopping);
		string view = Play.Do("click Back");
		Assert.DoesNotContain("Shop_HUD", view);
		Assert.DoesNotContain("Booster_HUD", view);
		Assert.DoesNotContain("Main_Menu", view);
		Assert.Equal(1f, Time.timeScale);

		// Shopping for a life: the out-of-coins panel leads to the shop, Back to the get-life panel.
		GameManagerScript.pInstance.myShopping = GameManagerScript.ShoppingType.GetLife;
		// Shows the race's out-of-coins panel directly after marking the shopping as being for a
		// life.
		Scene.RaceOutOfCoinsHUD.SetActive(true);
		view = Play.Do("click BuyCoins", "click Back");
		Assert.Contains("GetLife_HUD", view);
		Assert.DoesNotContain("Shop_HUD", view);
		Assert.DoesNotContain("Main_Menu", view);
	}

	[Fact]
	public void FreeCoinsVideoAddsRewardCoins()
	{
		Start();
		// Waiting one second lets a video load; watching it adds 100 coins and closes the
		// free-coins panel.
		string view = Play.Do("wait 1", "click FreeCoins", "click Watch");
		Assert.Equal("Added free coins +100", EtceteraAndroid.Toasts.Single());
		Assert.Equal(600, Scene.Score.coinOwned);
		Assert.StartsWith("Main_Menu", view);
		Assert.DoesNotContain("FreeCoins_HUD", view);
	}

	[Fact]
	public void RewardedVideoRetriesFiveTimesOfflineThenSaysNoVideo()
	{
		Start();
		// A loaded video still plays offline; the reload after it fails, then is retried five times.
		string log = Captured(() => Play.Do("wait 1", "offline", "click FreeCoins", "click Watch", "wait 5"), true);
		Assert.Equal(6, log.Split('\n').Count(l => l.StartsWith("admob Rewarded Reload")));
		Assert.Equal(6, log.Split('\n').Count(l => l.StartsWith("HandleRewardBasedVideoFailedToLoad")));

		// No more retries once online: nothing is loaded until the player asks again.
		string view = Play.Do("online", "wait 1", "click FreeCoins", "click Watch");
		Assert.Equal("No video available now. Please try later !!", EtceteraAndroid.Toasts.Last());
		Assert.Contains("FreeCoins_HUD", view);
		Assert.Equal(600, Scene.Score.coinOwned);
		Play.Do("wait 1", "click Watch");
		// Waiting after the failed attempt lets a video load, so the second Watch pays 100 (600 to
		// 700).
		Assert.Equal(700, Scene.Score.coinOwned);
	}

	[Fact]
	public void ShareOnTheWinPanelLogsInAndShares()
	{
		Play.Race();
		// Fifteen seconds of throttle reaches the win panel, which offers Share.
		Assert.Contains("[Share]", Play.Do("press Throttle 15"));
		Play.Do("click Share");
		Assert.True(FB.IsLoggedIn);
		Assert.Equal("Shared Successfully", EtceteraAndroid.Toasts.Last());
		Play.Do("offline", "click Share");
		Assert.Equal("Active internet not found!", EtceteraAndroid.Toasts.Last());
	}

	[Fact]
	public void AnalyticsLogsLevelEventsAndAScreenPerReload()
	{
		Play.Race();
		Play.Do("press Throttle 15");
		// After Restart and closing the booster panel, the second run ends as "Level Failed".
		// Every event is labelled Level 1, and only one screen is recorded across the reload.
		Play.Do("click Restart", "wait 1", "click Close", "wait 25", "press Throttle 30");
		Assert.Equal(new[] { "StartPlay World1", "Level Finished Successfully World1", "Restart ", "Level Failed World1" },
			GoogleAnalyticsV4.Events.Select(e => e.action));
		Assert.All(GoogleAnalyticsV4.Events, e => Assert.Equal("Level 1", e.label));
		Assert.Equal(new[] { Scene.Name }, GoogleAnalyticsV4.Screens);
		// Kept across the reload, and placed only once.
		Assert.Single(Host.SceneObjects(), o => o.GetComponent<Analytics>() != null);
	}

	[Fact]
	public void StartCancelsAndSchedulesTheNotification()
	{
		string output = Captured(() => Start());
		// The cancel line for notification 1 must be printed before its schedule line.
		int cancelled = output.IndexOf("[Notification] #1 cancelled"), scheduled = output.IndexOf("[Notification] #1 scheduled");
		Assert.True(cancelled >= 0 && scheduled > cancelled);
		ScheduledNotification n = EtceteraAndroid.Notifications[1];
		Assert.Equal("Your bike is waiting", n.Title);
		// The notification is scheduled about 24 hours ahead, within six minutes either way.
		Assert.InRange((n.Time - DateTime.Now).TotalHours, 23.9, 24.1);
	}

	[Fact]
	public void AnInterstitialsOfferBuysTheTestSkuOnlyThroughTheGamesHandler()
	{
		Play.Race();
		Play.Do("press Throttle 15");
		string output = Captured(() => Play.Do("adbuy android.test.purchased", "adbuy coins"));
		// Only the test SKU goes through the game's purchase handler, and any other ID is reported
		// as not offered. Carriage returns are stripped so the expected line endings match.
		Assert.Equal("[Ads] purchase of android.test.purchased finished\n[Ads] coins is not offered\n", output.Replace("\r", ""));
	}
}
