/*
 * Joins the main menu's buttons and prompts to objects that other parts of Scene create. The eight
 * main buttons send to UIRoot. The language, exit and name prompts send to MainMenu, where
 * MenuScript sits. Those prompts are inactive ViewPanels, so they appear in the view only once
 * opened. The options and high-score screens get their scripts and back references here too.
 */
using UnityEngine;

/// <summary>
/// The main menu: its buttons joined to BikeExtremeScript, the name prompt, the exit prompt, the
/// language panel, options and high scores.
/// </summary>
public static partial class Scene
{
	public static GameObject ExitHUD, PlayerNameHUD, LanguagePanel;

	static void Menu()
	{
		GameObject root = UIRoot;
		// These send to UIRoot and not to MainMenu, which holds MenuScript.
		Build.Button(MainMenu, "Play", root, "Play_Menu_Click");
		Build.Button(MainMenu, "Options", root, "Option_Menu_Click");
		Build.Button(MainMenu, "HighScores", root, "HighScore_Menu_Click");
		Build.Button(MainMenu, "Shop", root, "Shop_Menu_Click");
		Build.Button(MainMenu, "GoogleServices", root, "Google_Service_Click");
		Build.Button(MainMenu, "FreeCoins", root, "FreeCoins_Menu_Click");
		Build.Button(MainMenu, "MoreApps", root, "Moreapp_Button");
		Build.Button(MainMenu, "RateApp", root, "RateThisApp_Button");

		MenuScript menu = MainMenu.Add<MenuScript>();
		// The main menu's Language button and the panel's English button both call LanguageButton.
		menu.languageButton = Build.Button(MainMenu, "Language", MainMenu, "LanguageButton");
		// Both overlays start hidden under UIRoot.
		menu.TransparentBG = Build.Obj("TransparentBG", UIRoot, false);
		menu.rateGame = Build.Obj("RateGame", UIRoot, false);

		LanguagePanel = menu.LanguagePanel = Build.Panel("LanguagePanel", UIRoot);
		Build.Label(LanguagePanel, "Title", "Language");
		Build.Button(LanguagePanel, "English", MainMenu, "LanguageButton");

		ExitHUD = menu.exit_HUD = Build.Panel("Exit_HUD", UIRoot);
		Build.Label(ExitHUD, "Question", "Do you want to exit?");
		Build.Button(ExitHUD, "Exit", MainMenu, "ExitGame");
		Build.Button(ExitHUD, "No", MainMenu, "CancelExit");

		PlayerNameHUD = menu.playerName_HUD = Build.Panel("PlayerName_HUD", UIRoot);
		Build.Label(PlayerNameHUD, "Title", "Your name");
		GameObject field = Build.Obj("NameInput", PlayerNameHUD);
		menu.chat = field.Add<UIInput>();
		// The input field's label is also MenuScript's enterName, so typed text and what
		// MenuScript reads share one label; the type command focuses the last active UIInput, such
		// as this one.
		menu.chat.label = menu.enterName = Build.Label(field, "NameLabel");
		Build.Button(PlayerNameHUD, "Save", MainMenu, "SaveName");
		Build.Button(PlayerNameHUD, "Cancel", MainMenu, "Cancel");

		OptionScript options = OptionsHUD.Add<OptionScript>();
		options.PauseHUD = PauseHUD;
		options.MainMenuHUD = MainMenu;
		options.GamePlayScriptRef = GamePlay;
		// Options and the race HUD use the same AudioSource from the AudioManager object.
		options._AudioSource = AudioManager.GetComponent<AudioSource>();
		Build.Label(OptionsHUD, "Title", "Options");
		Build.Button(OptionsHUD, "Sound", OptionsHUD, "SoundButton");
		// The sound label starts as "ON".
		options.SoundLabel = Build.Label(OptionsHUD, "SoundLabel", "ON");
		Build.Button(OptionsHUD, "Back", OptionsHUD, "BackButton");

		HighScoreHUD.Add<HighScoreScript>().MenuHUD = MainMenu;
		HighScoreHUD.Add<HighScoreData>();
		Build.Label(HighScoreHUD, "Title", "High Scores");
	}
}
