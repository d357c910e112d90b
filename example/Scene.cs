/*
 * Registers the scene and its asset factories with Host, then builds the objects every part
 * shares. Register stores the options, gives Host BuildScene under Name, and runs each part's
 * asset registration. BuildScene runs Core before the part builders, because they read the static
 * fields Core fills, such as GamePlayHUD, Bigfoot, Motor and Score. Core adds the scripts and
 * links them to each other and to the panels.
 */
using UnityEngine;

/// <summary>
/// The game's one scene, "scene 2D_2", placed in code as the Unity editor would hold it, and the
/// assets Resources.Load asks for. The core below holds the objects every part refers to; each
/// part (menu, level menu, race, shop, ...) lives in its own file and fills its panels.
/// </summary>
public static partial class Scene
{
	public const string Name = "scene 2D_2";
	/// <summary>
	/// Options is empty rather than null until Register replaces it.
	/// </summary>
	public static string[] Options = new string[0];

	public static GameObject UIRoot, MainCamera, GameManager, Bigfoot, ScoreKeeperObj, AudioManager;
	public static GameObject Bg, MainMenu, LevelMenu, OptionsHUD, HighScoreHUD, GoogleService, GamePlayHUD, PauseHUD,
		PauseButton, WorldLevelHUD, SelectedWorldLevelHUD, ShopHUD, FreeCoinsHUD, LevelCompleteHUD, WorldCompleteHUD,
		MultiplayerExitHUD, LoadingHUD, HoldHUD, RankingHUD, GameOver, MultiplayerMsgHUD;
	public static UILabel MessageLabel, MultiplayerMsg;

	public static BikeExtremeScript Bike;
	public static GameManagerScript Manager;
	public static CarController2D Motor;
	public static ResetBikePosition ResetBike;
	public static ScoreKeeper Score;
	public static AudiomanagerScript Audio;
	public static LevelManager Levels;
	public static GamePlayScript GamePlay;
	public static GameOverScript Over;

	/// <summary>
	/// Options is stored before Host can run BuildScene. The asset calls only register factories
	/// (RaceExtrasAssets hands Host lambdas for "Birds1".."Birds3"), so nothing is built here.
	/// </summary>
	public static void Register(string[] options)
	{
		Options = options;
		Host.RegisterScene(Name, BuildScene);
		LevelAssets();
		RaceAssets();
		RaceExtrasAssets();
		OnlineAssets();
		LevelGeneratorAssets();
		LeaderboardsAssets();
	}

	/// <summary>
	/// Core must run first: RaceExtras places its objects under GamePlayHUD and Bigfoot and hands
	/// Motor to Bouncing and Bubble, and Shop hands Score and MainMenu to ShopScript. Run before
	/// Core, they would read null fields.
	/// </summary>
	static void BuildScene()
	{
		Core();
		Menu();
		LevelSelection();
		Race();
		RaceExtras();
		Shop();
		Leaderboards();
		Online();
		LevelGenerator();
	}

	static partial void LevelAssets();
	static partial void RaceAssets();
	static partial void RaceExtrasAssets();
	static partial void OnlineAssets();
	static partial void LevelGeneratorAssets();
	static partial void LeaderboardsAssets();
	static partial void LevelSelection();
	static partial void Race();
	static partial void RaceExtras();
	static partial void Shop();
	static partial void Leaderboards();
	static partial void Online();
	static partial void LevelGenerator();

	static void Core()
	{
		MainCamera = Build.Obj("Main Camera");
		MainCamera.tag = "MainCamera";
		MainCamera.Add<Camera>();
		MainCamera.Add<CameraFollow2D>();

		AudioManager = Build.Obj("AudioManager");
		AudioSource source = AudioManager.Add<AudioSource>();
		Audio = AudioManager.Add<AudiomanagerScript>();
		AudioManager.Add<SoundManager>();
		// The order of this array sets each clip's index in MyAudioClip: crash is 0, idle 1, race
		// 2, coin 3, win 4 and lose 5. Reordering it changes which clip each index gives.
		Audio.MyAudioClip = new[] { Build.Clip("crash"), Build.Clip("idle"), Build.Clip("race"), Build.Clip("coin"), Build.Clip("win"), Build.Clip("lose") };

		UIRoot = Build.Obj("UI Root");
		Bg = Build.Obj("Bg", UIRoot);
		// Main_Menu is the only panel built with true here.
		MainMenu = Build.Panel("Main_Menu", UIRoot, true);
		LevelMenu = Build.Panel("Level_Menu", UIRoot);
		WorldLevelHUD = Build.Panel("WorldLevelHUD", UIRoot);
		SelectedWorldLevelHUD = Build.Panel("SelectedWorldLevelHUD", UIRoot);
		OptionsHUD = Build.Panel("Options_HUD", UIRoot);
		HighScoreHUD = Build.Panel("HighScore_HUD", UIRoot);
		GoogleService = Build.Panel("Google_Service", UIRoot);
		ShopHUD = Build.Panel("Shop_HUD", UIRoot);
		FreeCoinsHUD = Build.Panel("FreeCoins_HUD", UIRoot);
		RankingHUD = Build.Panel("Ranking_HUD", UIRoot);
		LoadingHUD = Build.Panel("Loading_HUD", UIRoot);
		Build.Label(LoadingHUD, "LoadingLabel", "Loading...");
		GamePlayHUD = Build.Panel("Game_Play HUD", UIRoot);
		// HoldHUD, PauseButton and GameOver are parented under GamePlayHUD rather than UIRoot.
		HoldHUD = Build.Panel("Hold_HUD", GamePlayHUD);
		PauseButton = Build.Obj("PauseButton", GamePlayHUD);
		GameOver = Build.Obj("GameOver", GamePlayHUD);
		PauseHUD = Build.Panel("PauseHUD", UIRoot);
		LevelCompleteHUD = Build.Panel("LevelComplete_HUD", UIRoot);
		WorldCompleteHUD = Build.Panel("WorldComplete_HUD", UIRoot);
		MultiplayerExitHUD = Build.Panel("MultiplayerExitHUD", UIRoot);
		MultiplayerMsgHUD = Build.Panel("MultiplayerMsg_HUD", UIRoot);
		MultiplayerMsg = Build.Label(MultiplayerMsgHUD, "MultiplayerMsg");
		MessageLabel = Build.Label(WorldLevelHUD, "MessageLabel");

		ScoreKeeperObj = Build.Obj("ScoreKeeper");
		Score = ScoreKeeperObj.Add<ScoreKeeper>();
		// ScoreKeeper is given GamePlayHUD here, so the panel has to exist before this line.
		Score.GamePlay_HUD = GamePlayHUD;
		Levels = LevelMenu.Add<LevelManager>();
		GamePlay = GamePlayHUD.Add<GamePlayScript>();
		Over = GameOver.Add<GameOverScript>();

		GameManager = Build.Obj("GameManager");
		Bigfoot = Build.Obj("Bigfoot");
		// The player's bike is tagged "Player", not "AI". BodyTrigger_ checks the root's "AI" tag
		// to tell AI riders from the player.
		Bigfoot.tag = "Player";
		Bigfoot.Add<Rigidbody2D>().isKinematic = true;
		Motor = Bigfoot.Add<CarController2D>();
		ResetBike = Bigfoot.Add<ResetBikePosition>();
		// ResetBikePosition gets the GameManager object before its GameManagerScript is added
		// below. It holds the GameObject, not the script.
		ResetBike.GameManagerObject = GameManager;
		ResetBike.gamePlayHUD = GamePlayHUD;

		Manager = GameManager.Add<GameManagerScript>();
		Manager.levelManager = LevelMenu;
		Manager.MotorCycleRef = Bigfoot;
		Manager.Motorcycle_ControllerRef = Motor;
		Manager.resetBikeRef = ResetBike;
		Manager.BackgroundSelectionRef = GameManager.Add<BackgroundSelection>();
		// AddonModules is built inactive (false), under GameManager.
		Manager.addonModules = Build.Obj("AddonModules", GameManager, false);
		Manager.multiPlayerMsgHUD = MultiplayerMsgHUD;
		Manager.multiPlayerMsg = MultiplayerMsg;

		Bike = UIRoot.Add<BikeExtremeScript>();
		Bike.Main_Menu = MainMenu;
		Bike.Level_Menu = LevelMenu;
		Bike.Options_HUD = OptionsHUD;
		Bike.HighScore_HUD = HighScoreHUD;
		Bike.Google_Service = GoogleService;
		Bike.Bg = Bg;
		Bike.GamePlayHUD = GamePlayHUD;
		Bike.PauseButtonObj = PauseButton;
		Bike.WorldLevelHUD = WorldLevelHUD;
		Bike.PauseHUD = PauseHUD;
		Bike.MultiplayerExitHUD = MultiplayerExitHUD;
		Bike.GameManagerScriptRef = Manager;
		// Bike plays through the same AudioSource that sits on AudioManager beside
		// AudiomanagerScript.
		Bike._AudioSource = source;
		Bike.LevelComplete_HUD = LevelCompleteHUD;
		Bike.WorldComplete_HUD = WorldCompleteHUD;
		Bike.Shop_HUD = ShopHUD;
		Bike.FreeCoins_HUD = FreeCoinsHUD;
		Bike.messageLabel = MessageLabel;
	}
}
