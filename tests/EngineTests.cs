using UnityEngine;
using Xunit;

/// <summary>The engine behaviours the jobs rest on: reloads, messages and delayed calls.</summary>
public class EngineTests
{
	[Fact]
	public void ReloadKeepsDontDestroyOnLoadAndRebuildsTheRest()
	{
		Play.Start();
		GameObject menu = Scene.MainMenu;
		RetainedUserPicksScript picks = RetainedUserPicksScript.Instance;
		picks.multiplayerGame = true;
		Application.LoadLevel(Application.loadedLevel);
		Assert.NotNull(Scene.MainMenu);
		Host.Frame();
		Assert.True(menu == null);
		Assert.NotSame(menu, Scene.MainMenu);
		Assert.Same(picks, RetainedUserPicksScript.Instance);
		Assert.True(RetainedUserPicksScript.Instance.multiplayerGame);
	}

	[Fact]
	public void ClickReachesPrivateHandlerAndInvokeSurvivesDeactivation()
	{
		Play.Start();
		Play.PastNamePrompt();
		// RestartLevel is private and invoked 2 s later; the reload starts play at once.
		Scene.Bike.CallForRestarting();
		Scene.UIRoot.SetActive(false);
		Host.Run(2.1f);
		Assert.Equal(" ", PlayerPrefs.GetString("Restart"));
		Assert.True(Scene.GamePlayHUD.activeSelf);
	}
}
