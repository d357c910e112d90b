/*
 * Adds the leaderboard parts to objects that other parts of Scene create (LevelUnlockedHUD,
 * RankingHUD, Levels, Score) and keeps the results in static fields. Leaderboards places the
 * social manager and then runs LevelPanelPart and RankingPart in turn. LevelPanelPart fills the
 * play pop-up and adds two inactive panels that slide in. RankingPart fills the ranking screen; it
 * reads RankingRowPrefab, so LeaderboardsAssets must have run first or scrollerElement stays null.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The leaderboards: the level panel in the level menu's play pop-up (LevelPanelScript: the level,
/// best lap, stars and the score server's top three through LeaderBoard), the ranking screen
/// (RankingScript over the scores service, its row asset and the Facebook login panel), the scores
/// service object.
/// </summary>
public static partial class Scene
{
	public static LevelPanelScript LevelPanel;
	public static LeaderBoard Leaders;
	public static GameObject LeaderPanel, LeaderNoServicePanel, FBLoginPanel, RankingRows, RankingRowPrefab;
	public static RankingScript Ranking;

	static partial void Leaderboards()
	{
		// The social manager is a top-level object with no HUD as its parent.
		Build.Obj("VMSocialApiManager").Add<VMSocialApiManager>();
		LevelPanelPart();
		RankingPart();
	}

	static void LevelPanelPart()
	{
		// LevelUnlockedHUD is assigned in LevelMenuPanel, which must already have run; on a null
		// pop-up, Add would throw.
		GameObject popup = LevelUnlockedHUD;
		LevelPanel = popup.Add<LevelPanelScript>();
		LevelPanel.lvlMgr = Levels;
		LevelPanel.scrMgr = Score;
		LevelPanel.lvlName = Build.Label(popup, "LevelName");
		LevelPanel.bestLap = Build.Label(popup, "BestLap");
		// Slot 0 is the frame the three stars sit on.
		LevelPanel.stars = new UISprite[4];
		// All four sprites start on the normal star and are scaled to 65; LevelPanelScript is
		// given the lit sprite name and a scale of 80 for its own use.
		for (int i = 0; i < 4; i++)
		{
			LevelPanel.stars[i] = Build.Sprite(popup, "Star" + i, "Game_Over_IMG_star_Normal");
			LevelPanel.stars[i].transform.localScale = new Vector3(65f, 65f, 1f);
		}
		LevelPanel.starSpriteName = "Game_Over_IMG_star_Active";
		LevelPanel.localScale = new Vector3(80f, 80f, 1f);
		// Both buttons send to the pop-up itself, where LevelPanelScript sits.
		Build.Button(popup, "Leaderboard", popup, "CheckInternetAvail");
		Build.Button(popup, "Close", popup, "Close");

		// Build.Panel leaves the panel inactive, so it appears in the view only once the script
		// activates it.
		LeaderPanel = LevelPanel.leader = Build.Panel("Leader", popup);
		Slide(LeaderPanel);
		// One LeaderBoard is reachable through both Leaders and LevelPanel.instance.
		Leaders = LevelPanel.instance = LeaderPanel.Add<LeaderBoard>();
		Leaders.scrMgr = Score;
		Leaders.rankLabel = new UILabel[3];
		Leaders.nameLabel = new UILabel[3];
		Leaders.lapLabel = new UILabel[3];
		for (int i = 0; i < 3; i++)
		{
			// Each of the three rows starts with its rank ("1.", "2.", "3.") and "???" as its name
			// and lap.
			Leaders.rankLabel[i] = Build.Label(LeaderPanel, "Rank" + (i + 1), (i + 1) + ".");
			Leaders.nameLabel[i] = Build.Label(LeaderPanel, "Name" + (i + 1), "???");
			Leaders.lapLabel[i] = Build.Label(LeaderPanel, "Lap" + (i + 1), "???");
		}
		// The no-service panel is also inactive and uses the same slide as the leader panel.
		LeaderNoServicePanel = LevelPanel.leaderNoService = Build.Panel("LeaderNoService", popup);
		Slide(LeaderNoServicePanel);
		Build.Label(LeaderNoServicePanel, "Message", "Leaderboard service not available");
	}

	// Slides in from the right of the pop-up.
	static void Slide(GameObject panel)
	{
		TweenPosition tween = panel.Add<TweenPosition>();
		// The tween's start is also the panel's starting position, so the slide begins where the
		// panel sits: from x 600 to x 250, which is 350 to the left.
		tween.from = panel.transform.localPosition = new Vector3(600f, 0f, 0f);
		tween.to = new Vector3(250f, 0f, 0f);
	}

	static void RankingPart()
	{
		GameObject hud = RankingHUD;
		Ranking = hud.Add<RankingScript>();
		Ranking.Level_Unlock_HUD = LevelUnlockedHUD;
		Ranking.Level_End_HUD = LevelCompleteHUD;
		Build.Label(hud, "Title", "Ranking");

		// Each side button sits under SideButtons; the script's image fields get the inactive
		// "Off" child that SideButton returns, not the button itself.
		GameObject side = Ranking._sideButtons = Build.Obj("SideButtons", hud);
		Ranking.friendsBtnImage = SideButton(side, "Friends", "Friends_Btn_Click");
		Ranking.countryBtnImage = SideButton(side, "Country", "Country_Btn_Click");
		Ranking.globalBtnImage = SideButton(side, "Global", "Global_Btn_Click");
		Ranking.weeklyBtnImage = SideButton(side, "Weekly", "Weekly_Btn_Click");
		Ranking.monthlyBtnImage = SideButton(side, "Monthly", "Monthly_Btn_Click");
		Ranking.allTimeBtnImage = SideButton(side, "AllTime", "Alltime_Btn_Click");
		Ranking.timeBtnImage = SideButton(side, "BestTime", "BestTime_Btn_Click");
		Ranking.scoreBtnImage = SideButton(side, "BestScore", "Scores_Btn_Click");
		// Shown while the friends board is chosen: back to the filter before it.
		Ranking.allBtnImage = Build.Button(hud, "All", hud, "AllBtnClick", false);
		// Back sends to the ranking HUD itself, where RankingScript sits.
		Build.Button(hud, "Back", hud, "BackButton");

		// The loading and scroller objects start inactive, so neither shows until the script turns
		// it on.
		Ranking._LoadingHUD = Build.Obj("Loading", hud, false);
		Build.Label(Ranking._LoadingHUD, "LoadingLabel", "Loading...");
		Ranking._Scroller = Build.Obj("Scroller", hud, false);
		RankingRows = Ranking.rankingScroller = Build.Obj("Grid", Ranking._Scroller);
		Build.Obj("GameObject", RankingRows);
		// Rows are copies of the registered RankingRow asset, which are added under the Grid
		// object.
		Ranking.scrollerElement = RankingRowPrefab;

		FBLoginPanel = Ranking._FBLogin = Build.Panel("FBLogin", hud);
		Build.Label(FBLoginPanel, "Message", "Log in with Facebook to see your friends");
		Build.Button(FBLoginPanel, "Login", hud, "OnLoginRequested");
	}

	// A filter, period or board button; its child image marks it unselected.
	static GameObject SideButton(GameObject side, string name, string function)
	{
		// Build.Button places the button under side and targets RankingHUD; Build.Obj then adds an
		// inactive child and returns that child. For example, "Friends" makes a button Friends
		// with a hidden child FriendsOff.
		return Build.Obj(name + "Off", Build.Button(side, name, RankingHUD, function), false);
	}

	static partial void LeaderboardsAssets()
	{
		// The RankingRow method itself is passed as the factory, and the returned object is kept
		// for RankingPart.
		RankingRowPrefab = Host.RegisterAsset("RankingRow", RankingRow);
		// The controller carries the same name it is registered under.
		Host.RegisterAsset("Ranking_row", new RuntimeAnimatorController { name = "Ranking_row" });
	}

	static GameObject RankingRow()
	{
		// The row's children are named the way the scripts look them up. Rank_text sits one level
		// down, under PlayerRank, and the text fields hold UnityEngine.UI Text rather than
		// UILabel.
		GameObject row = Build.Obj("RankingRow");
		row.Add<Image>();
		Build.Obj("Rank_text", Build.Obj("PlayerRank", row)).Add<Text>();
		Build.Obj("DP", row).Add<Image>();
		Build.Obj("PlayerName", row).Add<Text>();
		Build.Obj("BestDistance", row).Add<Text>();
		Build.Obj("PlayerCountry", row).Add<Text>();
		return row;
	}
}
