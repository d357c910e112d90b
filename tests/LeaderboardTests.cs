using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using Facebook.Unity;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>
/// The level panel over the score server (started here on a free port of 127.0.0.1, the game
/// pointed at it by SCORE_SERVER_ADDRESS). The ranking screen over the scores service; the won
/// lap is posted as GameOverScript posts it (VMSocialApiManager.PostScore).
/// </summary>
public class LeaderboardTests : IDisposable
{
	const string Dashes = "-- : -- : --";
	readonly ScoreServer.Server server;

	public LeaderboardTests()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new ScoreServer.Server(port);
		Environment.SetEnvironmentVariable("SCORE_SERVER_ADDRESS", "http://127.0.0.1:" + port + "/");
	}

	public void Dispose()
	{
		server.Dispose();
	}

	static readonly string NL = Environment.NewLine;
	const string You = "\"1\" \"Ada  (YOU)\" ";

	// Taps Leaderboard and runs frames until the board shows these rows ("": until it shows); the answer
	// comes while frames go on.
	static void Board(string rows)
	{
		Play.Do("click Leaderboard");
		Play.Until(() => Commands.View().Contains("Leader: " + rows));
	}

	static void OpenLevelOne()
	{
		Play.Start();
		Play.Do("type Ada", "click Save", "click Play", "click Level_01_Btn");
	}

	[Fact]
	public void LevelPanelShowsBestLapStarsAndTheServersTopThree()
	{
		Play.Start();
		Scene.Score.SetBestStar(1, 2);
		Play.Do("type Ada", "click Save");
		string view = Play.Do("click Play", "click Level_01_Btn");
		Assert.Contains("LevelUnlockedHUD: [Play] \"LEVEL 1\" \"" + Dashes + "\" [Leaderboard] [Close]", view);
		Assert.Equal(new[] { "Game_Over_IMG_star_Active", "Game_Over_IMG_star_Active", "Game_Over_IMG_star_Normal" },
			new[] { Scene.LevelPanel.stars[1].spriteName, Scene.LevelPanel.stars[2].spriteName, Scene.LevelPanel.stars[3].spriteName });

		// The board posts a lap only while it is active (its coroutine needs that); the post is given a moment to
		// land before the board asks.
		Scene.LeaderPanel.SetActive(true);
		Scene.Leaders.SaveDataOnServer(1, 75.43f);
		System.Threading.Thread.Sleep(200);
		// On a device whose decimal separator is a comma the lap reads the same.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try { Board("\"1.\" \"Ada\" \"01:15:43\" \"2.\" \"???\" \"???\""); }
		finally { CultureInfo.CurrentCulture = culture; }

		view = Play.Do("click Close");
		Assert.Equal(600f, Scene.LeaderPanel.transform.localPosition.x);
		Assert.Contains("LevelUnlockedHUD", view);
		Assert.DoesNotContain("LevelUnlockedHUD", Play.Do("wait 0.3"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NoServicePanelWhenOfflineOrTheServerIsDown()
	{
		OpenLevelOne();
		string view = Play.Do("offline", "click Leaderboard");
		Assert.Contains("LeaderNoService: \"Leaderboard service not available\"", view);
		Assert.DoesNotContain("Leader:", view);

		Play.Do("online");
		Board("");
		server.Dispose();
		Play.Do("click Leaderboard");
		Play.Until(() => Commands.View().Contains("LeaderNoService:"));
		Assert.DoesNotContain("Leader:", Commands.View());
	}

	[Fact]
	public void RankingListsTheWonLapAsYouAndBackReopensTheLevelPanel()
	{
		OpenLevelOne();
		Assert.DoesNotContain("Ranking_HUD", Play.Do("offline", "click Ranking"));
		Assert.Equal("Active internet not found!", EtceteraAndroid.Toasts[EtceteraAndroid.Toasts.Count - 1]);
		VMSocialApiManager.Instance.PostScore("1", 1234, 40, "2016-04-22", HttpVMSocialApiImplementation.GEOIP_COUNTRY);
		string view = Play.Do("online", "click Ranking", "wait 2");
		Assert.Contains("Ranking_HUD: \"Ranking\" [Friends] [Country] [Global] [Weekly] [Monthly] [AllTime] [BestTime] [BestScore] [Back] " + You + "\"00:01:23\"" + NL, view);
		Assert.DoesNotContain("LevelUnlockedHUD", view);

		view = Play.Do("click Back");
		Assert.DoesNotContain("Ranking_HUD", view);
		Assert.Contains("LevelUnlockedHUD: [Play] \"LEVEL 1\"", view);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EachBoardButtonRefetchesWhatItChooses()
	{
		OpenLevelOne();
		VMSocialApiManager.Instance.PostScore("1", 1234, 40, "2016-04-22", HttpVMSocialApiImplementation.GEOIP_COUNTRY);
		Play.Do("click Ranking", "wait 2");
		string country = " \"" + VMSocialApiManager.Instance.UserLoginData.Country + "\"";
		string time = You + "\"00:01:23\"";
		// Global adds the country column; the best-score board shows the score.
		foreach (var (button, row) in new[] { ("Monthly", time), ("AllTime", time), ("Weekly", time), ("Global", time + country),
			("BestScore", You + "\"40\"" + country), ("BestTime", time + country), ("Country", time) })
		{
			string asked = Play.Do("click " + button);
			Assert.Contains("\"Loading...\"", asked);
			Assert.DoesNotContain("(YOU)", asked);
			string view = Play.Do("wait 1");
			Assert.DoesNotContain("\"Loading...\"", view);
			Assert.Contains(row + NL, view);
		}
	}

	[Fact]
	public void FriendsAsksForFacebookLoginAndAllRestoresThePreviousFilter()
	{
		OpenLevelOne();
		ForgetFacebookLogin();
		VMSocialApiManager.Instance.PostScore("1", 1234, 40, "2016-04-22", HttpVMSocialApiImplementation.GEOIP_COUNTRY);
		Play.Do("click Ranking", "wait 2", "click Global", "wait 1");
		string view = Play.Do("click Friends");
		Assert.Contains("FBLogin: \"Log in with Facebook to see your friends\" [Login]", view);
		Assert.Contains("Ranking_HUD: \"Ranking\" [All] [Back]", view);
		Assert.DoesNotContain("[Friends]", view);

		view = Play.Do("click Back");
		Assert.DoesNotContain("FBLogin", view);
		Assert.Contains("[Friends]", view);
		// Escape held down closes the login panel only.
		view = Play.Do("click Friends", "press Escape 0.1");
		Assert.DoesNotContain("FBLogin", view);
		Assert.Contains("Ranking_HUD", view);

		Play.Do("click Friends", "click Login");
		Assert.DoesNotContain("(YOU)", Play.Do("wait 2"));
		view = Play.Do("wait 1.5");
		Assert.DoesNotContain("FBLogin", view);
		Assert.Contains(You + "\"00:01:23\"" + NL, view);

		view = Play.Do("click All", "wait 1");
		Assert.Contains(You + "\"00:01:23\" \"" + VMSocialApiManager.Instance.UserLoginData.Country + "\"" + NL, view);
		Assert.DoesNotContain("[All]", view);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OnlyTheFriendsBoardIsSortedHereByTimeUpAndByScoreDown()
	{
		OpenLevelOne();
		Play.Do("click Ranking", "wait 2");
		typeof(FB).GetProperty("IsLoggedIn").SetValue(null, true);
		Assert.Equal("A7 B8 C9", Rows());
		Play.Do("click Friends", "wait 1");
		Assert.Equal("B1 C2 A3", Rows());
		Play.Do("click BestScore", "wait 1");
		Assert.Equal("A1 C2 B3", Rows());
	}

	// The scores service answering three other players in the order A (3000), B (1000), C (2000),
	// ranked 7, 8, 9; the rows' names and ranks as shown.
	static string Rows()
	{
		List<VMSocialApiUtils.ScoreData> answer = new List<VMSocialApiUtils.ScoreData>();
		foreach (var (name, score) in new[] { ("A", 3000L), ("B", 1000L), ("C", 2000L) })
			answer.Add(new VMSocialApiUtils.ScoreData { Id = name, Name = name, Score = score, Rank = answer.Count + 7, Country = "--" });
		typeof(VMSocialApiManager).GetProperty("LastRequestedScores").SetValue(VMSocialApiManager.Instance, answer);
		Scene.Ranking.OnRankingsAvailable(new Dictionary<string, int> { { "1", 3 } });
		Host.Frame();
		List<string> rows = new List<string>();
		foreach (Transform row in Scene.RankingRows.transform)
			if (row.name != "GameObject")
				rows.Add(row.FindChild("PlayerName").GetComponent<UnityEngine.UI.Text>().text
					+ row.FindChild("PlayerRank").FindChild("Rank_text").GetComponent<UnityEngine.UI.Text>().text);
		return string.Join(" ", rows);
	}

	[Fact]
	public void ZeroTimeShowsDashes()
	{
		Play.Start();
		Assert.Equal(Dashes, Scene.Ranking.FormatTime(0));
		Assert.Equal("00:00:01", Scene.Ranking.FormatTime(0.01f));
	}

	// The scores service stand-in keeps its users for the whole test run.
	static void ForgetFacebookLogin()
	{
		VMSocialApiManager.Instance.UserLoginData.IsFacebookLoggedIn = false;
	}
}
