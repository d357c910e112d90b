/*
 * Builds the level menu and the world carousel on HUD objects that other parts of Scene create.
 * LevelAssets registers the star sprites. LevelSelection sets ScoreKeeper's defaults and the price
 * table, places the ad manager once, and then runs LevelMenuPanel and WorldCarousel.
 * LevelMenuPanel lays out 35 level buttons over five page positions and adds the pop-ups after the
 * menu, so Find prefers them. WorldCarousel makes seven world buttons and seven level grids in
 * GridOrder. Arrays that LevelManager reads by level number have 36 slots, and slot 0 is left
 * unset here.
 */
using UnityEngine;

/// <summary>
/// The level menu (LevelManager on Level_Menu: 35 level buttons on five pages, stars, the unlock,
/// play and out-of-coins pop-ups), the world carousel (DragObjectsScript) with each world's level
/// grid (WorldLevelScript, LevelsScript), ScoreKeeper's defaults and the ad manager.
/// </summary>
public static partial class Scene
{
	public static GameObject LevelLockedHUD, LevelUnlockedHUD, OutOfCoinsHUD, BgPayHUD, LevelsDragPanel;
	public static GameObject StarPrefab, NoStarPrefab;
	public static AdmobInterstitialManager Ads;
	public static DragObjectsScript Worlds;

	// Worlds in carousel order, their saved key (DragObjectsScript) and grid colour (LevelsScript.OnDisable).
	public static readonly string[] WorldNames = { "Jungle", "Snow", "Desert", "Volcano", "Beach", "City", "Rugged" };
	/// <summary>
	/// Indexed like WorldNames, so Jungle and Rugged share the green circle.
	/// </summary>
	static readonly string[] WorldColours = { "LS_IMG_GreenCircle", "LS_IMG_BlueCircle", "LS_IMG_OrangeCircle",
		"LS_IMG_YellowCircle", "LS_IMG_Blue2Circle", "LS_IMG_NeonCircle", "LS_IMG_GreenCircle" };
	// WorldLevelScript.OnEnable reads the grids in this order: World5, World3, World1, World2, World4, World6, World7.
	static readonly int[] GridOrder = { 4, 2, 0, 1, 3, 5, 6 };

	static partial void LevelAssets()
	{
		// The stars are built with no parent and are referenced only as registered assets.
		StarPrefab = Host.RegisterAsset("LevelMenu/Star", () => Build.Sprite(null, "Star", "star").gameObject);
		NoStarPrefab = Host.RegisterAsset("LevelMenu/NoStar", () => Build.Sprite(null, "NoStar", "no_star").gameObject);
	}

	static partial void LevelSelection()
	{
		// A new player starts with 500 coins.
		Score.defaultCoinAmt = 500;
		// Each of the 35 slots (index 0 to 34) gets its own LevelData, so none is null.
		Score.levelValues = new LevelData[35];
		for (int i = 0; i < 35; i++) Score.levelValues[i] = new LevelData();

		// One unlock / clear price per level, the index being the level (LevelManager reads price[level - 1]).
		Over.price = new int[36];
		// The price is 100 times the level: level 1 costs 100, level 35 costs 3500, and price[0]
		// is 0.
		for (int i = 0; i < 36; i++) Over.price[i] = 100 * i;

		// The ad manager keeps itself across reloads (DontDestroyOnLoad in its Start): placed once.
		GameObject ads = GameObject.Find("AdManager");
		// When an ad manager from an earlier load is found, nothing is placed, and Ads keeps the
		// value set by the load that placed it.
		if (ads == null)
		{
			ads = Build.Obj("AdManager");
			Ads = ads.Add<AdmobInterstitialManager>();
			Ads._AndroidID = "interstitial";
			Ads._AndroidVideoID = "rewarded-video";
			Ads._AdShowClicks = 1;
		}

		LevelMenuPanel();
		WorldCarousel();
	}

	static void LevelMenuPanel()
	{
		// These are references that LevelManager uses to move between HUDs and scripts.
		LevelManager lm = Levels;
		GameObject menu = LevelMenu;
		lm.MenuHUD = MainMenu;
		lm.GamePlayHUD = GamePlayHUD;
		lm.Hold_HUD = HoldHUD;
		lm.LoadingHUD = LoadingHUD;
		lm.shop_HUD = ShopHUD;
		lm.multiplayerHUD = GoogleService;
		lm.Ranking_HUD = RankingHUD;
		lm.GameManagerScriptRef = Manager;
		lm.gameOverScriptRef = Over;
		lm.scrMgr = Score;
		lm.defaultLevel = 1;
		lm.lockedSpriteName = "lock";

		Build.Label(menu, "Title", "Select level");
		lm.coinLabel = Build.Label(menu, "Coins");
		Build.Button(menu, "CoinButton", menu, "CoinButton");
		Build.Button(menu, "Ranking", menu, "Ranking_Button");
		Build.Button(menu, "Back", menu, "BackButton");
		Build.Button(menu, "PreviousPage", menu, "PreviousStage");
		Build.Button(menu, "NextPage", menu, "NextStage");

		// Five pages, one a world, 1000 apart: FindIndex matches a spring target within 500 of a page.
		LevelsDragPanel = lm.DragPanel = Build.Obj("DragPanel", menu);
		LevelsDragPanel.Add<UIPanel>();
		LevelsDragPanel.Add<SpringPanel>().enabled = false;
		// Read by page from index 1, each value is minus the x at which that page's buttons are
		// centred; page 3, for example, is -2000.
		lm.clipValues = new float[] { 0f, 0f, -1000f, -2000f, -3000f, -4000f };

		// There are 36 slots so that the index can be the level number, from 1 to 35.
		lm.levelBtns = new UISprite[36];
		lm.levelLockedLabels = new GameObject[36];
		lm.levelLabels = new GameObject[36];
		for (int w = 0; w < 5; w++)
			for (int l = 0; l < 7; l++)
			{
				// Levels run across pages: w = 2, l = 3 gives level 18.
				int level = w * 7 + l + 1;
				// The same case gives the name "Level_24_Btn" at x = 2000 + 120 × 0 = 2000, the
				// centre of page 3. Across l = 0 to 6, the x offset runs from -360 to 360.
				GameObject button = Build.Obj("Level_" + w + (l + 1) + "_Btn", LevelsDragPanel, 1000f * w + 120f * (l - 3), 0f);
				lm.levelBtns[level] = button.Add<UISprite>();
				lm.levelBtns[level].spriteName = "level_button";
				ClickHandler click = button.Add<ClickHandler>();
				click.target = menu;
				// The ID is the page number, 1 to 5, and not the level.
				click.ID = w + 1;
				button.Add<TweenScale>().enabled = false;
				lm.levelLockedLabels[level] = Build.Sprite(button, "Lock", "lock").gameObject;
				// Only level 1 starts open: the lock shows on every higher level, and the number
				// shows only on level 1.
				lm.levelLockedLabels[level].SetActive(level > 1);
				lm.levelLabels[level] = Build.Label(button, "Number", level.ToString()).gameObject;
				lm.levelLabels[level].SetActive(level == 1);
			}
		lm.starHolder = Build.Obj("StarHolder", menu).transform;
		lm.starPrefab = StarPrefab;
		lm.noStarPrefab = NoStarPrefab;

		// Pop-ups, placed after what they cover.
		BgPayHUD = lm.bg_Pay_HUD = Build.Obj("bg_Pay_HUD", UIRoot, false);

		// Build.Panel leaves each pop-up inactive until a script opens it.
		LevelLockedHUD = lm.LevelLockedHUD = Build.Panel("LevelLockedHUD", UIRoot);
		LevelLockedHUD.Add<LevelLockedPanelScript>().SelectedWindow = "LevelLockedPay";
		lm.bribeLvlLabel = Build.Label(LevelLockedHUD, "LevelLabel");
		Build.Label(LevelLockedHUD, "Unlock", "Unlock for");
		lm.coinRequirement = Build.Label(LevelLockedHUD, "Price");
		Build.Button(LevelLockedHUD, "Pay", menu, "PayToUnlock");
		// Watch-video starts hidden; the other two buttons show with the panel.
		lm.watchVideo = Build.Button(LevelLockedHUD, "WatchVideo", menu, "ShowVideo", false);
		Build.Button(LevelLockedHUD, "Close", menu, "ClosePanel");

		OutOfCoinsHUD = lm.outOfCoins_HUD = Build.Panel("OutOfCoins_HUD", UIRoot);
		Build.Label(OutOfCoinsHUD, "Message", "Not enough coins!");
		Build.Button(OutOfCoinsHUD, "BuyCoins", menu, "BuyCoins");
		Build.Button(OutOfCoinsHUD, "Close", menu, "Close_OutOfCoins");

		// Only Play is added here; Leaderboards adds the rest of this pop-up.
		LevelUnlockedHUD = lm.LevelUnlockedHUD = Build.Panel("LevelUnlockedHUD", UIRoot);
		Build.Button(LevelUnlockedHUD, "Play", menu, "Play");
	}

	static void WorldCarousel()
	{
		Worlds = WorldLevelHUD.Add<DragObjectsScript>();
		Worlds.MenuHUD = MainMenu;
		Worlds.SelectedWorldLevelHUD = SelectedWorldLevelHUD;
		Build.Button(WorldLevelHUD, "Left", WorldLevelHUD, "Left_Arrow_Click");
		Build.Button(WorldLevelHUD, "Right", WorldLevelHUD, "Right_Arrow_Click");

		// The panel opens where the editor left it: Jungle centred (spring target 558.4688, clip -558.4688).
		GameObject panel = Build.Obj("WorldsPanel", WorldLevelHUD, 558.4688f, 0f);
		Worlds.gamepanel = panel.Add<UIPanel>();
		// The clip's x is minus the panel's x, which keeps the clip window over Jungle. Its 500
		// width equals the spacing between world buttons.
		Worlds.gamepanel.clipRange = new Vector4(-558.4688f, 0f, 500f, 400f);
		panel.Add<SpringPanel>().enabled = false;
		Worlds.GridObjCenterChild = Build.Obj("Grid", panel);
		Worlds.GridObjCenterChild.Add<UICenterOnChild>();
		GameObject[] worlds = new GameObject[7];
		for (int k = 0; k < 7; k++)
		{
			// Each world's button sends its own message, such as "SnowWorldLevelsActive".
			worlds[k] = Build.Button(Worlds.GridObjCenterChild, WorldNames[k], WorldLevelHUD, WorldNames[k] + "WorldLevelsActive");
			// World k sits at 500k − 558.4688, so Jungle's offset cancels the panel's and puts
			// Jungle at HUD x 0, while Snow sits 500 to its right.
			worlds[k].transform.localPosition = new Vector3(500f * k - 558.4688f, 0f, 0f);
		}
		Worlds.Jungle = worlds[0]; Worlds.Snow = worlds[1]; Worlds.Desert = worlds[2]; Worlds.Volcano = worlds[3];
		Worlds.Beach = worlds[4]; Worlds.City = worlds[5]; Worlds.Rugged = worlds[6];
		// Only Jungle starts enlarged, as the centred world.
		Worlds.Jungle.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

		SelectedWorldLevelHUD.Add<WorldLevelScript>().SelectWorldHUD = WorldLevelHUD;
		foreach (int k in GridOrder)
		{
			// Grids start inactive and take the world's number, so k = 0 gives "World1".
			GameObject world = Build.Obj("World" + (k + 1), SelectedWorldLevelHUD, false);
			Build.Label(world, "Title", WorldNames[k]);
			GameObject grid = Build.Obj("Levels", world);
			Build.Sprite(grid, "Background", "LS_IMG_Bg");
			// The seven level sprites are all drawn in the world's colour.
			for (int l = 1; l <= 7; l++) Build.Sprite(grid, "Level" + l, WorldColours[k]);
			LevelsScript levels = grid.Add<LevelsScript>();
			levels.GamePlayHUD = GamePlayHUD;
			levels.Hold_HUD = HoldHUD;
			levels.LoadingHUD = LoadingHUD;
			levels.GameManagerScriptRef = Manager;
			// Each grid has its own Play button, sent to the grid's LevelsScript.
			levels.PlayButtonObj = Build.Button(grid, "Play", grid, "StartWorldGamePlayButton");
		}
	}
}
