/*
 * Sets up the race on objects created elsewhere in Scene. Race places the player's bike, fills the
 * race HUD, the pause panel and the bike's components, and builds an inactive AI template that
 * AIManager copies. It then calls GameOverPanels and LevelCompletePanels. BikeParts gives both
 * bikes the same colliders, wheels, ragdolls and finish check, so scripts that look parts up by
 * name find them on either bike. RaceAssets registers the ragdolls and 49 terrains; Terrain shapes
 * each track from Height.
 */
using UnityEngine;

/// <summary>
/// The race: the bike "Bigfoot" and the AI bike it is copied from, AIManager, the race HUD with
/// its drive buttons, the pause panel, GameOverScript's panels, and the terrain assets
/// "Worlds/World{1..7}/Level{1..7}" and ragdolls Resources.Load asks for.
/// </summary>
public static partial class Scene
{
	public static GameObject WinHUD, GameWinHUD, LoseHUD, BribeHUD, GetLifeHUD, RaceOutOfCoinsHUD, BoosterHUD, PaymentHUD,
		RatingHUD, BgImage, PlayerPositionHUD, MultiplayerGameOverHUD, BigfootAI;
	public static AIManager AI;
	public static UILabel CountDownDisplay, PositionLabel;

	/// <summary>
	/// The four colours are shared by the player, the AI template and the opponent asset through
	/// their bikeColors fields.
	/// </summary>
	static readonly Color32[] BikeColors = { new Color32(220, 40, 40, 255), new Color32(40, 90, 220, 255), new Color32(40, 180, 60, 255), new Color32(240, 200, 30, 255) };

	static partial void Race()
	{
		GameManager.transform.position = new Vector3(0, 1, 0);
		// The bike starts at the GameManager's position, (0, 1, 0).
		Bigfoot.transform.position = GameManager.transform.position;
		// The lose panel is placed under this inactive object later, so it shows only while this
		// object is active too.
		BgImage = Build.Obj("Bg_Image", UIRoot, false);

		// The race HUD: time, level, lives, coins, progress, position and the drive buttons.
		GamePlayScript hud = GamePlay;
		hud.PauseHUD = PauseHUD;
		hud.Bg = Bg;
		hud.Hold_HUD = HoldHUD;
		Build.Label(HoldHUD, "HoldLabel", "Hold the throttle to ride");
		hud.pauseButtonObj = PauseButton;
		// PauseButton already exists, so it is given a button and a message directly instead of
		// being built through Build.Button.
		PauseButton.Add<UIButton>();
		UIButtonMessage pause = PauseButton.Add<UIButtonMessage>();
		pause.target = GamePlayHUD;
		pause.functionName = "PauseHUDActive";
		hud.LoadingHUD = LoadingHUD;
		hud.MultiplayerExitHUD = MultiplayerExitHUD;
		hud.Bg_Image = BgImage;
		hud.levelDisplay = Build.Obj("Level", GamePlayHUD);
		hud.LevelNo = Build.Label(hud.levelDisplay, "LevelNo");
		hud.timeDisplay = Build.Obj("Time", GamePlayHUD);
		hud.timeDisplay.Add<UIAnchor>();
		hud.MinutesLabel = Build.Label(hud.timeDisplay, "Minutes");
		hud.SecondsLabel = Build.Label(hud.timeDisplay, "Seconds");
		hud.MiliSecondsLabel = Build.Label(hud.timeDisplay, "MiliSeconds");
		hud.lifeDisplay = Build.Obj("Life", GamePlayHUD);
		hud.DieCounter = Build.Label(hud.lifeDisplay, "DieCounter");
		hud.coinDisplay = Build.Obj("Coins", GamePlayHUD);
		// One label serves both the HUD and ScoreKeeper.
		hud.CoinCount = Score.GamePlay_Coin = Build.Label(hud.coinDisplay, "CoinCount");
		hud.LevelCompleteLabel = Build.Label(GamePlayHUD, "LevelCompleteLabel");
		CountDownDisplay = hud.CountDownDisplay = Build.Label(GamePlayHUD, "CountDown");
		// The countdown starts hidden.
		CountDownDisplay.gameObject.SetActive(false);
		hud.MotorRef = Motor;
		hud._AudioSource = AudioManager.GetComponent<AudioSource>();
		hud.progressSlider = Build.Obj("Progress", GamePlayHUD).Add<UISlider>();
		// The marker is found through its "PlayerRefSlider" tag.
		Build.Obj("PlayerMarker", hud.progressSlider.gameObject).tag = "PlayerRefSlider";
		hud.bikeRef = Bigfoot.transform;
		hud.lvlMgr = Levels;
		hud.scrMgr = Score;
		Score.coinIncrement = 1;
		PlayerPositionHUD = Build.Panel("PlayerPosition_HUD", GamePlayHUD);
		PositionLabel = Build.Label(PlayerPositionHUD, "Position");
		string[] drive = { "Throttle", "Brake", "Forward", "Back" };
		for (int i = 0; i < drive.Length; i++)
		{
			GameObject button = Build.Obj(drive[i], GamePlayHUD);
			button.Add<UIButton>();
			PressHandler press = button.Add<PressHandler>();
			press.bikeRef = Motor;
			press.id = i + 1;
		}

		PauseScript pauseScript = PauseHUD.Add<PauseScript>();
		pauseScript.GamePlayHUD = GamePlayHUD;
		pauseScript.OptionHUD = OptionsHUD;
		pauseScript.MotorRef = Motor;
		// Pause and the race HUD share one audio source.
		pauseScript._AudioSource = hud._AudioSource;
		Build.Label(PauseHUD, "Title", "Paused");
		Build.Button(PauseHUD, "Continue", PauseHUD, "ContinueButtonClick");
		Build.Button(PauseHUD, "Options", PauseHUD, "OptionHUDAActive");
		Build.Button(PauseHUD, "Menu", PauseHUD, "MainButtonOnPauseHUD");

		// BikeParts fetches CarController2D from the bike, so Bigfoot must already carry it.
		BikeParts(Bigfoot, "2D ragdoll side view_Drag");
		Motor.AudioManagerRef = Audio;
		// GameOverPanels reads CoinHandler and FlipDetector back with GetComponent, so they have
		// to be added here before that call at the end of Race.
		Bigfoot.Add<CoinHandler>().AudioManagerRef = Audio;
		FlipDetector flips = Bigfoot.Add<FlipDetector>();
		flips.carController = flips.bikeontroller = Motor;
		flips.bikeRef = Bigfoot;
		flips.AudioManagerRef = Audio;
		flips.count = Bigfoot.Add<CountRotations>();
		flips.scrMgr = Score;
		flips.flipBonus = 50;
		flips.airBonus = 10;
		flips.minAirTime = 1f;
		flips.flipBonusText = Build.Label(GamePlayHUD, "FlipBonus");
		flips.airBonusText = Build.Label(GamePlayHUD, "AirBonus");
		// This is the path that BikeParts and Wheel build: the pivot, then the wheel under it.
		hud.backWheelRigidbody = Bigfoot.transform.FindChild("BackWheelPivot/BackWheel").GetComponent<Rigidbody2D>();

		ResetBike.bgGameOver = BgImage;

		// The AI bike is a template kept inactive in the scene; AIManager copies it.
		BigfootAI = Build.Obj("BigfootAI", null, false);
		BigfootAI.tag = "AI";
		BigfootAI.transform.position = new Vector3(-2, 1, 0);
		BigfootAI.Add<Rigidbody2D>();
		// CarController2D has to come before BikeParts, which looks it up.
		CarController2D aiMotor = BigfootAI.Add<CarController2D>();
		BikeParts(BigfootAI, "2D ragdoll side view_DragAI");
		aiMotor.maxSpeed = 12f;
		BigfootAI.Add<AIPlayer>();
		AIController aiController = BigfootAI.Add<AIController>();
		aiController.bikeColors = BikeColors;
		// aiMotor.bikeBody was created by BikeParts on the line above.
		aiController.bikeBody = aiMotor.bikeBody;
		aiController.refSlider = Build.Obj("AIMarker", BigfootAI);
		Build.Sprite(aiController.refSlider, "Marker");

		// The manager sits at (-2, 1), the same point as the template.
		GameObject aiManager = Build.Obj("AIManager", null, -2, 1);
		AI = aiManager.Add<AIManager>();
		AI.bigFootAI = BigfootAI;
		AI.playerPositionLabel = PositionLabel;
		// There are three AI rider settings, with throttle levels 1, 2 and 3.
		AI.AIPlayersChars = new[] { new AIPlayerParams { _ThrottleLevel = 1 }, new AIPlayerParams { _ThrottleLevel = 2 }, new AIPlayerParams { _ThrottleLevel = 3 } };

		GameObject backgrounds = Build.Obj("Backgrounds");
		Manager.BackgroundSelectionRef.backgrounds = new GameObject[7];
		// All seven background slots start inactive.
		for (int i = 0; i < 7; i++) Manager.BackgroundSelectionRef.backgrounds[i] = Build.Obj("Background" + (i + 1), backgrounds, false);
		Manager.timeLabel = hud.timeDisplay;
		// Online copies this array reference into the results panel, so it has to be set before
		// Online runs.
		Manager.labelColors = new[] { new Color32(255, 255, 255, 255), new Color32(255, 210, 0, 255) };

		GameOverPanels();
		LevelCompletePanels();
	}

	/// <summary>The parts the scripts find by name, on the player's bike and on the AI template.</summary>
	static void BikeParts(GameObject bike, string ragdoll)
	{
		// The body outline is 1.8 wide at y -0.2 and narrows to 1.2 at y 0.8.
		bike.Add<PolygonCollider2D>().points = new[] { new Vector2(-0.9f, -0.2f), new Vector2(0.9f, -0.2f), new Vector2(0.6f, 0.8f), new Vector2(-0.6f, 0.8f) };
		BoxCollider2D chassis = bike.Add<BoxCollider2D>();
		// The chassis box spans y -0.6 to -0.3, below the body polygon.
		chassis.offset = new Vector2(0, -0.45f);
		chassis.size = new Vector2(1.2f, 0.3f);
		// If the component is missing, this returns null and the next line throws; both callers
		// add it first.
		CarController2D motor = bike.GetComponent<CarController2D>();
		motor.bikeColors = BikeColors;
		motor.bikeBody = Build.Obj("BikeBody", bike);
		motor.bikeBody.Add<SpriteRenderer>();
		// The back wheel sits at x -1 and the front wheel at x 1.
		GameObject back = Wheel(bike, "BackWheelPivot", "BackWheel", -1);
		back.Add<BackWheel>();
		Wheel(bike, "FrontWheelPivot", "FrontWheel", 1).Add<FrontWheel>();
		Build.Obj("2D ragdoll side view", bike).Add<SpriteRenderer>();
		// The drag ragdoll starts inactive at a fixed offset. Its name is one of the two that
		// RaceAssets also registers as an asset.
		GameObject drag = Build.Obj(ragdoll, bike, false);
		drag.transform.localPosition = new Vector3(3.815239f, 1.155235f, 0);
		drag.Add<SpriteRenderer>();
		motor.CharacterDragable = drag;
		// The head trigger is at (-0.1, 1.3) with radius 0.25, above the body outline.
		GameObject head = Build.Obj("bodyTrigger", bike, -0.1f, 1.3f);
		CircleCollider2D headCollider = head.Add<CircleCollider2D>();
		headCollider.isTrigger = true;
		headCollider.radius = 0.25f;
		BodyTrigger_ trigger = head.Add<BodyTrigger_>();
		// The trigger and the motor hold the same drag object.
		trigger.CharacterDragable = drag;

		// CheckToFinish sits on the back wheel of both bikes; LevelCompletePanels looks it up
		// there on Bigfoot.
		CheckToFinish finish = back.Add<CheckToFinish>();
		finish.GameManagerRef = Manager;
		finish.bdTrigger = trigger;
		finish.WorldLevelHUD = WorldLevelHUD;
		finish.GamePlayHUD = GamePlayHUD;
		finish.WorldCompleteHUD = WorldCompleteHUD;
		finish.LevelCompleteHUD = LevelCompleteHUD;
		finish.Bg = Bg;
		finish.Motorcycle_ControllerRef = motor;
		finish.lvlMgr = Levels;
		finish.scrMgr = Score;
	}

	static GameObject Wheel(GameObject bike, string pivot, string name, float x)
	{
		// The pivot is at (x, -0.5) and the wheel has radius 0.5, so a bike at y 1 has its wheel
		// bottoms at y 0, on the flat start of a track.
		GameObject wheel = Build.Obj(name, Build.Obj(pivot, bike, x, -0.5f));
		wheel.Add<CircleCollider2D>().radius = 0.5f;
		wheel.Add<Rigidbody2D>();
		return wheel;
	}

	static void GameOverPanels()
	{
		GameOverScript over = Over;
		GameObject o = GameOver;
		over.MotorRef = Motor;
		over.AudioManagerRef = Audio;
		over.mainMenu_HUD = MainMenu;
		over.levelSelection_HUD = WorldLevelHUD;
		over.pause_HUD = PauseHUD;
		over.shop_HUD = ShopHUD;
		over.exitMultiplayerHUD = MultiplayerExitHUD;
		over.playerPositionHUD = PlayerPositionHUD;
		over.Ranking_HUD = RankingHUD;
		over.lvlMgr = Levels;
		over.scrMgr = Score;
		over.GamePlayHUD = GamePlayHUD;
		over.Bg_Image = BgImage;
		// These components were added in Race before this method was called.
		over.coinHandlerRef = Bigfoot.GetComponent<CoinHandler>();
		over.flipdetectorRef = Bigfoot.GetComponent<FlipDetector>();
		over.finishNow = Build.Obj("FinishNow", UIRoot, false);
		over.levelUnlockText = MessageLabel;

		// GameOverCleared sits on GameWinHUD, but its labels are placed in the ScoreScreen panel.
		WinHUD = over.scorescreen_object = Build.Panel("ScoreScreen", UIRoot);
		GameWinHUD = over.gameWin_HUD = Build.Panel("GameWin_HUD", UIRoot);
		GameOverCleared cleared = GameWinHUD.Add<GameOverCleared>();
		// AssignData shows the already-cleared label for a level below the unlocked one, else the other.
		cleared.playerPositionLabel = Build.Label(WinHUD, "PositionLabel");
		cleared.levelAlreadyCleared = Build.Label(WinHUD, "LevelAlreadyCleared", "Level Already Cleared").gameObject;
		cleared.levelNotCleared = Build.Label(WinHUD, "LevelCleared", "Level Cleared").gameObject;
		over.stars = new UISprite[4];
		// Four stars start on the normal sprite, with "Game_Over_IMG_star" given as the base name.
		for (int i = 0; i < 4; i++) over.stars[i] = Build.Sprite(WinHUD, "Star" + i, "Game_Over_IMG_star_Normal");
		over.starSpriteName = "Game_Over_IMG_star";
		over.thisLapWin = Build.Label(WinHUD, "ThisLap");
		over.bestLapWin = Build.Label(WinHUD, "BestLap");
		Build.Button(WinHUD, "Next", o, "OnNextLevel");
		Build.Button(WinHUD, "Menu", o, "OnMenuHUD");
		Build.Button(WinHUD, "Restart", o, "OnRestart");
		Build.Label(GameWinHUD, "Title", "Level Cleared");
		Build.Button(GameWinHUD, "Next", o, "OnNextLevel");
		Build.Button(GameWinHUD, "Menu", o, "OnMenuHUD");

		// The lose panel's parent is BgImage and not UIRoot.
		LoseHUD = over.gameLose_HUD = Build.Panel("GameLose_HUD", BgImage);
		GameOverFailedScript failed = LoseHUD.Add<GameOverFailedScript>();
		failed.playerPositionLabel = Build.Label(LoseHUD, "PositionLabel");
		failed.levelAlreadyCleared = Build.Label(LoseHUD, "LevelAlreadyCleared", "Level Already Cleared").gameObject;
		failed.levelNotCleared = Build.Label(LoseHUD, "LevelFailed", "Level Failed").gameObject;
		over.thisLapLose = Build.Label(LoseHUD, "ThisLap");
		over.bestLapLose = Build.Label(LoseHUD, "BestLap");
		Build.Button(LoseHUD, "GetLife", o, "GetLife");
		Build.Button(LoseHUD, "ClearLevel", o, "ClearLevel");
		Build.Button(LoseHUD, "Restart", o, "OnRestart");
		Build.Button(LoseHUD, "Menu", o, "OnMenuHUD");
		Build.Button(LoseHUD, "Shop", o, "RestartToShop");

		BribeHUD = over.Bribe_HUD = Build.Panel("Bribe_HUD", UIRoot);
		over.bribeLvlLabel = Build.Label(BribeHUD, "Level");
		over.coinRequirement = Build.Label(BribeHUD, "Price");
		Build.Button(BribeHUD, "Pay", o, "OnPay");
		Build.Button(BribeHUD, "Refuse", o, "OnRefuse");

		// GameOverScript and the static ResetBike.getLifePayHUD point to one panel.
		GetLifeHUD = over.getLifeHUD = ResetBike.getLifePayHUD = Build.Panel("GetLife_HUD", UIRoot);
		over.getLifeLabel = Build.Label(GetLifeHUD, "Title", "Get a life");
		over.gatLifeCoinsLabel = Build.Label(GetLifeHUD, "Price");
		Build.Button(GetLifeHUD, "Pay", o, "GetLifeCoins");
		Build.Button(GetLifeHUD, "WatchVideo", o, "GetLifeWatchVideo");
		Build.Button(GetLifeHUD, "Close", o, "Close_GetLifePanel");

		// The level menu also has a panel named "OutOfCoins_HUD", so a path through that name
		// matches both, and Find takes the one placed later.
		RaceOutOfCoinsHUD = over.outOfCoins_HUD = ResetBike.outOfCoinsHUD = Build.Panel("OutOfCoins_HUD", UIRoot);
		Build.Label(RaceOutOfCoinsHUD, "Title", "Not enough coins");
		Build.Button(RaceOutOfCoinsHUD, "BuyCoins", o, "BuyCoins");
		Build.Button(RaceOutOfCoinsHUD, "Close", o, "Close_OutOfCoins");

		BoosterHUD = over.booster_Hud = Build.Panel("Booster_HUD", UIRoot);
		Build.Label(BoosterHUD, "Title", "Choose a booster");
		over.coins_Label = Build.Obj("CoinsLabel", BoosterHUD);
		Build.Button(BoosterHUD, "Turbo", o, "TurboBooster");
		Build.Button(BoosterHUD, "Missile", o, "MissileBooster");
		Build.Button(BoosterHUD, "Dust", o, "DustBooster");
		Build.Button(BoosterHUD, "WatchVideo", o, "ShowRW");
		Build.Button(BoosterHUD, "Close", o, "Close_BoosterHud");
		PaymentHUD = over.payment_Hud = Build.Panel("Payment_HUD", UIRoot);
		over.boosterCostLabel = Build.Label(PaymentHUD, "Cost");
		Build.Button(PaymentHUD, "Pay", o, "PayByCoins");
		Build.Button(PaymentHUD, "Close", o, "Close_BoosterHud");
		// The three booster icons start hidden, and each sends ResetBoosters.
		over.icon_Turbo = Build.Button(GamePlayHUD, "TurboIcon", o, "ResetBoosters", false);
		over.icon_missile = Build.Button(GamePlayHUD, "MissileIcon", o, "ResetBoosters", false);
		over.icon_Dust = Build.Button(GamePlayHUD, "DustIcon", o, "ResetBoosters", false);
		over.boosterOverlay = Build.Obj("BoosterOverlay", GamePlayHUD).Add<UnityEngine.UI.Image>();
		over.boosterResetDuration = 10;

		RatingHUD = over.Rating_HUD = Build.Panel("Rating_HUD", UIRoot);
		Build.Label(RatingHUD, "Title", "Rate the game?");
		Build.Button(RatingHUD, "Review", o, "Review");
		Build.Button(RatingHUD, "Later", o, "CancelReview");

		over.countDownDisplay = Build.Label(GamePlayHUD, "CountDownLabel");
		over.countDownDisplay.gameObject.SetActive(false);
		GameObject wait = Build.Panel("WaitTime_HUD", GamePlayHUD);
		over.waitTimeDisplay = Build.Label(wait, "WaitTime");
		MultiplayerGameOverHUD = over.MultiplayerGameOverHUD = Build.Panel("MultiPlayerGameOver", UIRoot);

		// Costs by level: price and levelData are indexed by the level number, boosters from level 1 at 0.
		over.speedBoosterCost = new int[35];
		over.missileCost = new int[35];
		// Costs are indexed from level − 1. Level 1 gives a speed cost of 25 and a missile cost of
		// 35; level 35 gives 200 and 210. levelData has slots 1 to 36: level 8 is World2 level 1,
		// and level 36 is World6 level 1, which is filled in but gets no costs.
		over.levelData = new GameOverScript.levelInfo[37];
		for (int level = 1; level < 37; level++)
		{
			over.levelData[level].worldName = "World" + ((level - 1) / 7 + 1);
			over.levelData[level].lvl = (level - 1) % 7 + 1;
			if (level > 35) continue;
			over.speedBoosterCost[level - 1] = 20 + 5 * level;
			over.missileCost[level - 1] = 30 + 5 * level;
		}
	}

	/// <summary>CheckToFinish's panels, joined to the player's back wheel where that script sits.</summary>
	static void LevelCompletePanels()
	{
		// This path exists only after BikeParts has run on Bigfoot.
		GameObject wheel = Bigfoot.transform.FindChild("BackWheelPivot/BackWheel").gameObject;
		CheckToFinish finish = wheel.GetComponent<CheckToFinish>();
		Build.Label(LevelCompleteHUD, "Title", "Level Complete");
		finish.CalculatedTimeLabel = Build.Label(LevelCompleteHUD, "CalculatedTime");
		finish.BestTimeLabel = Build.Label(LevelCompleteHUD, "BestTime");
		finish.LevelCompleteLabel = Build.Label(LevelCompleteHUD, "LevelCompleteLabel");
		// These buttons send to the wheel, where CheckToFinish sits; Restart and Menu send to
		// UIRoot.
		Build.Button(LevelCompleteHUD, "Times", wheel, "ActivateLevelCompleteHUD");
		Build.Button(LevelCompleteHUD, "Levels", wheel, "ActiveWorldLevelHUD");
		Build.Button(LevelCompleteHUD, "WorldComplete", wheel, "ActiveWorldCompleteHUD");
		Build.Button(LevelCompleteHUD, "Achievement", wheel, "GooglePlayAchievement");
		Build.Button(LevelCompleteHUD, "Restart", UIRoot, "CallForRestarting");
		Build.Button(LevelCompleteHUD, "Menu", UIRoot, "MenuButtonOnLeveCompleteHUD");
		Build.Label(WorldCompleteHUD, "Title", "World Complete");
		Build.Button(WorldCompleteHUD, "Levels", wheel, "ActiveWorldLevelHUD");
		Build.Button(WorldCompleteHUD, "Menu", UIRoot, "MenuButtonOnLeveCompleteHUD");
	}

	static partial void RaceAssets()
	{
		// These names match the ragdoll arguments that Race passes to BikeParts.
		Host.RegisterAsset("2D ragdoll side view_Drag", () => Ragdoll("2D ragdoll side view_Drag"));
		Host.RegisterAsset("2D ragdoll side view_DragAI", () => Ragdoll("2D ragdoll side view_DragAI"));
		for (int world = 1; world <= 7; world++)
			for (int level = 1; level <= 7; level++)
			{
				// The copies give each lambda its own world and level; the for-loop variables are
				// shared, and without the copies every terrain would be built with 8 and 8.
				int w = world, l = level;
				// The length is 100 + 20l + 10w, so World1/Level1 is 130 long and World7/Level7 is
				// 310. The hill factor is 0.07 + 0.01w, from 0.08 in World1 to 0.14 in World7.
				Host.RegisterAssetLater("Worlds/World" + w + "/Level" + l, () => Terrain("Level" + l, 100 + 20 * l + 10 * w, 0.07f + 0.01f * w));
			}
	}

	static GameObject Ragdoll(string name)
	{
		// Each ragdoll asset is a bare object with a SpriteRenderer, named after its asset.
		GameObject ragdoll = Build.Obj(name);
		ragdoll.Add<SpriteRenderer>();
		return ragdoll;
	}

	/// <summary>
	/// Ground height of a track: flat at the start, then hills, with a ramp at x 40-48 whose lip
	/// drops 7 to the ground beyond: a jump where both wheels leave the ground.
	/// </summary>
	public static float Height(float x, float hills)
	{
		// Before x 30 the ground is flat at 0; after that it waves between 0 and 5. With hills
		// 0.08 at x 40: 2.5 × (1 − cos 0.8) ≈ 0.76.
		float ground = x < 30 ? 0 : 2.5f * (1 - Mathf.Cos((x - 30) * hills));
		// The ramp rises 5/8 per unit: 0 at x 40, 4.375 at x 47, and close to 5 just before 48.
		if (x >= 40 && x < 48) return ground + (x - 40) * 5 / 8;
		// At x 48 the height falls from ground + 5 to ground − 2, which is the drop of 7. At x 70
		// it steps back up by 2.
		return x >= 48 && x < 70 ? ground - 2 : ground;
	}

	/// <summary>
	/// A track: a Ground-tagged parent with box colliders whose tops the wheels rest on, a line of
	/// coins and the finish ("EndCollider") at the given length.
	/// </summary>
	public static GameObject Terrain(string name, float length, float hills)
	{
		GameObject root = Build.Obj(name);
		root.tag = "Ground";
		// Narrower pieces on the ramp, so its steps are small.
		for (float x = -20, w = 2; x < length + 80; x += w, w = x >= 38 && x < 48 ? 1 : 2)
		{
			// Each box is 20 tall and centred at Height − 10, so its top lies at the track height
			// at the piece's middle.
			GameObject piece = Build.Obj("Ground", root, x + w / 2, Height(x + w / 2, hills) - 10);
			piece.layer = LayerMask.NameToLayer("Ground");
			piece.Add<BoxCollider2D>().size = new Vector2(w, 20);
		}
		GameObject coins = Build.Obj("CoinHolder", root);
		// Coins come every 8 units from x 15 while x < length − 10, each 1.45 above the ground. A
		// 130-long track gets 14 coins, at 15, 23, …, 119.
		for (float x = 15; x < length - 10; x += 8)
		{
			GameObject coin = Build.Obj("Coin", coins, x, Height(x, hills) + 1.45f);
			coin.tag = "Coin";
			CircleCollider2D c = coin.Add<CircleCollider2D>();
			c.isTrigger = true;
			c.radius = 0.3f;
		}
		// The finish trigger is 40 tall and centred 10 above the ground at the track's length, so
		// it spans from 10 below the ground to 30 above it.
		GameObject end = Build.Obj("EndCollider", root, length, Height(length, hills) + 10);
		end.tag = "Finish";
		BoxCollider2D finish = end.Add<BoxCollider2D>();
		finish.isTrigger = true;
		finish.size = new Vector2(1, 40);
		return root;
	}
}
