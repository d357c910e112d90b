using System;
using System.Diagnostics;
using System.IO;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>The start, the name prompt, the main menu and options.</summary>
public class MenuTests
{
	[Fact]
	public void FirstRunShowsMenuAndAsksForName()
	{
		Play.Start();
		string view = Commands.View();
		// On a first run the main menu and the name prompt show together.
		Assert.Contains("Main_Menu: [Play] [Options] [HighScores] [Shop] [GoogleServices] [FreeCoins]", view);
		Assert.Contains("PlayerName_HUD: \"Your name\" \"Enter Your Name\" [Save] [Cancel]", view);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NamePromptRefusesBlankAndWelcomesName()
	{
		Play.Start();
		// Save with an empty name and then with a single space: each is refused with the same
		// toast.
		Play.Do("click Save", "type  ", "click Save");
		Assert.Equal(new[] { "Please enter your name...", "Please enter your name..." }, EtceteraAndroid.Toasts);
		string view = Play.Do("type Ada", "click Save");
		// The third toast, after the two refusals.
		Assert.Equal("Welcome Ada!", EtceteraAndroid.Toasts[2]);
		Assert.DoesNotContain("PlayerName_HUD", view);
		Assert.Equal("Ada", PlayerPrefs.GetString("name"));

		// Restart keeps the saved data, so the stored name stops the prompt from showing again.
		Play.Restart();
		Assert.DoesNotContain("PlayerName_HUD", Commands.View());
	}

	[Fact]
	public void CancelEndsTheFirstRun()
	{
		Play.Start();
		Play.PastNamePrompt();
		// Cancelling without a name also ends the first run for later starts.
		Play.Restart();
		Assert.DoesNotContain("PlayerName_HUD", Commands.View());
	}

	[Theory]
	[InlineData("Options", "Options_HUD")]
	[InlineData("HighScores", "HighScore_HUD")]
	[InlineData("Shop", "Shop_HUD")]
	[InlineData("GoogleServices", "Google_Service")]
	[InlineData("FreeCoins", "FreeCoins_HUD")]
	[InlineData("Play", "Level_Menu")]
	public void MenuButtonOpensItsPanel(string button, string panel)
	{
		Play.Start();
		Play.PastNamePrompt();
		// Each button replaces the main menu with its panel, and the panel's name starts the view.
		string view = Play.Do("click " + button);
		Assert.StartsWith(panel + ":", view);
		Assert.DoesNotContain("Main_Menu", view);
	}

	[Fact]
	public void EscapeTogglesExitPromptAndClosesLanguagePanelFirst()
	{
		Play.Start();
		Play.PastNamePrompt();
		Assert.Contains("Exit_HUD", Play.Do("key Escape"));
		Assert.DoesNotContain("Exit_HUD", Play.Do("key Escape"));
		string view = Play.Do("click Language");
		Assert.Contains("LanguagePanel", view);
		// With the language panel open, Escape closes only that panel and raises no exit prompt.
		view = Play.Do("key Escape");
		Assert.DoesNotContain("LanguagePanel", view);
		Assert.DoesNotContain("Exit_HUD", view);
		Assert.DoesNotContain("Exit_HUD", Play.Do("click HighScores", "key Escape"));
		Assert.Contains("Main_Menu", Commands.View());
	}

	[Fact]
	public void StoreLinksOpenOnlineAndToastOffline()
	{
		Play.Start();
		Play.PastNamePrompt();
		// Online, both links open in click order. Offline, no URL is added and a toast shows
		// instead.
		Play.Do("click MoreApps", "click RateApp");
		Assert.Equal(new[] { GameConstants.More_APP_Link, GameConstants.Rate_APP_Link }, Application.OpenedUrls);
		Play.Do("offline", "click RateApp");
		Assert.Equal(2, Application.OpenedUrls.Count);
		Assert.Equal("Active internet not found!", EtceteraAndroid.Toasts[0]);
	}

	[Fact]
	public void SoundOptionTogglesAndIsSaved()
	{
		Play.Start();
		Play.PastNamePrompt();
		// Sound starts ON, so the first click turns it OFF and saves that as a string.
		Assert.Contains("Options_HUD: \"Options\" [Sound] \"OFF\" [Back]", Play.Do("click Options", "click Sound"));
		Assert.Equal("OFF", PlayerPrefs.GetString("Sound"));
		Assert.Contains("\"ON\"", Play.Do("click Sound"));
		Assert.Equal("ON", PlayerPrefs.GetString("Sound"));
		Assert.StartsWith("Main_Menu", Play.Do("click Back"));
	}

	[Fact]
	public void ExitEndsTheProgram()
	{
		// A new directory per run gives the child process empty saved data through the environment
		// variable below.
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll") + " --fast")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
		};
		info.Environment["UNITY_PERSISTENT_DATA_PATH"] = dir;
		using (Process start = Process.Start(info))
		{
			start.StandardInput.WriteLine("click Cancel");
			start.StandardInput.WriteLine("key Escape");
			// Cancel passes the name prompt, Escape raises the exit prompt, and Exit answers it.
			start.StandardInput.WriteLine("click Exit");
			start.StandardInput.Flush();
			// stdin stays open: only the Exit button can end the program here.
			Assert.True(start.WaitForExit(30000));
			// Read after the exit, so all of the process's output is available.
			Assert.Contains("Exit_HUD: \"Do you want to exit?\" [Exit] [No]", start.StandardOutput.ReadToEnd());
		}
	}
}
