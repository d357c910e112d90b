/*
 * Drives the level menu and the world carousel through Play's text commands, then checks the
 * rendered view, PlayerPrefs values and scene objects after each step. Each test starts on fresh
 * saved data and cancels the name prompt before it reaches a menu. OpenLevelMenu and OpenCarousel
 * bundle those two ways in. The assertions depend on command order: a locked-level pop-up must be
 * open before Pay or WatchVideo is clicked, and each Escape closes only the panel opened last in
 * the sequence.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The world carousel and the level menu.</summary>
public class LevelTests
{
	/// <summary>
	/// Opens the level menu on fresh data and lets one second of game time pass after the click.
	/// </summary>
	static void OpenLevelMenu()
	{
		Play.Start();
		Play.PastNamePrompt();
		Play.Do("click Play", "wait 1");
	}

	static int Stars(string name)
	{
		Transform holder = Scene.Levels.starHolder;
		// Only instantiated children count, named as the prefab plus "(Clone)". With two best
		// stars on level 1, this finds two "Star(Clone)" and one "NoStar(Clone)".
		return Enumerable.Range(0, holder.childCount).Count(i => holder.GetChild(i).name == name + "(Clone)");
	}

	[Fact]
	public void LevelMenuPlaysUnlocksAndPays()
	{
		Play.Start();
		Play.PastNamePrompt();
		// Set before the menu opens, so the menu builds level 1's stars from this best score.
		Scene.Score.SetBestStar(1, 2);
		string view = Play.Do("click Play", "wait 1");
		Assert.Contains("Level_Menu: \"Select level\" \"500\"", view);
		Assert.Equal(2, Stars("Star"));
		Assert.Equal(1, Stars("NoStar"));

		// Opening an unlocked level saves its number, its world and the unlock count to
		// PlayerPrefs.
		Assert.Contains("LevelUnlockedHUD: [Play]", Play.Do("click Level_01_Btn"));
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentLvl"));
		Assert.Equal("World1", PlayerPrefs.GetString("worldName"));
		Assert.Equal(1, PlayerPrefs.GetInt("_levelUnlock"));
		Assert.DoesNotContain("LevelUnlockedHUD", Play.Do("key Escape"));

		view = Play.Do("click Level_02_Btn");
		Assert.Contains("LevelLockedHUD: \"LEVEL 2\" \"Unlock for\" \"" + Scene.Over.price[1] + "\" [Pay] [WatchVideo] [Close]", view);
		// Clicking a further locked level while the pop-up is up leaves the view unchanged.
		Assert.Equal(view, Play.Do("click Level_05_Btn"));
		view = Play.Do("click Pay");
		Assert.Contains("\"400\"", view);
		Assert.DoesNotContain("LevelLockedHUD", view);
		// The label arrays are indexed by level number here: index 2 is level 2.
		Assert.False(Scene.Levels.levelLockedLabels[2].activeSelf);
		Assert.True(Scene.Levels.levelLabels[2].activeSelf);
		// Three star slots for each of the two unlocked levels.
		Assert.Equal(6, Stars("Star") + Stars("NoStar"));

		// The video unlocks level 3, the next locked level, without spending coins.
		Play.Do("click Level_03_Btn", "click WatchVideo");
		Assert.Equal(3, Scene.Levels.levelUnlocked);
		Assert.False(Scene.Levels.levelLockedLabels[3].activeSelf);

		Assert.StartsWith("Main_Menu", Play.Do("click Back"));
		// Escape on the level menu goes back to the main menu instead of raising the exit prompt.
		Assert.DoesNotContain("Exit_HUD", Play.Do("click Play", "key Escape"));
		Assert.StartsWith("Main_Menu", Commands.View());

		// Fewer coins than the price, so Pay raises the out-of-coins panel.
		Scene.Score.coinOwned = 50;
		Play.Do("click Play", "click Level_04_Btn", "click Pay");
		Assert.Contains("OutOfCoins_HUD", Commands.View());
		// The first Escape returns to the locked pop-up and the second closes it together with its
		// pay backdrop.
		Assert.Contains("LevelLockedHUD", Play.Do("key Escape"));
		Assert.DoesNotContain("LevelLockedHUD", Play.Do("key Escape"));
		Assert.False(Scene.BgPayHUD.activeSelf);
		// BuyCoins leaves the level menu entirely for the shop.
		view = Play.Do("click Level_04_Btn", "click Pay", "click BuyCoins");
		Assert.StartsWith("Shop_HUD", view);
		Assert.DoesNotContain("Level_Menu", view);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PayNeedsMoreCoinsThanThePrice()
	{
		OpenLevelMenu();
		int price = Scene.Over.price[1];
		// The coin count equals the price exactly, and that is refused: no unlock and no coins
		// taken.
		Scene.Score.coinOwned = price;
		Play.Do("click Level_02_Btn", "click Pay");
		Assert.True(Scene.OutOfCoinsHUD.activeSelf);
		Assert.Equal(1, Scene.Levels.levelUnlocked);
		Assert.Equal(price, Scene.Score.coinOwned);

		Scene.Score.coinOwned = price + 1;
		// Escape returns to the pop-up so Pay can be clicked again. With price + 1 coins the
		// unlock goes through and leaves 1 coin.
		Play.Do("key Escape", "click Pay");
		Assert.Equal(2, Scene.Levels.levelUnlocked);
		Assert.Equal(1, Scene.Score.coinOwned);
	}

	[Fact]
	public void OnlyTheNextLevelCanBeBought()
	{
		OpenLevelMenu();
		Play.Do("click Level_02_Btn", "click WatchVideo");
		Assert.Equal(2, Scene.Levels.levelUnlocked);
		// The pop-up's level was bought by the video: paying for it again takes nothing.
		Scene.Levels.SendMessage("PayToUnlock");
		// Called directly, as the video's success callback would be; the level is already bought,
		// so nothing changes.
		Scene.Levels.VideoSuccess(null, null);
		Assert.Equal(2, Scene.Levels.levelUnlocked);
		Assert.Equal(500, Scene.Score.coinOwned);
		// Level 4 lies past the next locked level, so clicking it raises no pop-up.
		Assert.DoesNotContain("LevelLockedHUD", Play.Do("click Level_04_Btn"));
	}

	[Fact]
	public void PageArrowsSnapToPagesAndStopAtTheEnds()
	{
		OpenLevelMenu();
		SpringPanel spring = Scene.LevelsDragPanel.GetComponent<SpringPanel>();
		Play.Do("click NextPage");
		// Pages are 1000 apart, so one NextPage moves the target from 0 to -1000.
		Assert.Equal(-1000f, spring.target.x);
		// A target within 500 of page 3 counts as page 3.
		spring.target.x = -1600f;
		Play.Do("click NextPage");
		// -1600 rounds to page 3 at -2000, so the next page is -3000.
		Assert.Equal(-3000f, spring.target.x);
		Play.Do("click NextPage", "click NextPage", "click NextPage");
		// -4000 is the last page, and further clicks stay there.
		Assert.Equal(-4000f, spring.target.x);
		Play.Do("wait 3");
		// The panel itself reaches the target within one decimal once the spring has had time.
		Assert.Equal(-4000f, Scene.LevelsDragPanel.transform.localPosition.x, 1);
		// Off every page: back to page 1.
		spring.target.x = 900f;
		Play.Do("click PreviousPage");
		// At 900 the target snaps to page 1, and PreviousPage cannot go below 0.
		Assert.Equal(0f, spring.target.x);
		Play.Do("click PreviousPage");
		Assert.Equal(0f, spring.target.x);
	}

	/// <summary>Back to level selection from a race, as GameOverScript's button does: the scene reloads into the carousel.</summary>
	static string OpenCarousel()
	{
		// SendMessage calls the method by name on the object, so it runs without going through the
		// button.
		Scene.Over.SendMessage("RestartToLevelSelection");
		Host.Run(0.1f);
		return Commands.View();
	}

	[Fact]
	public void WorldCarouselTurnsAndOnlyTheCentredWorldOpens()
	{
		Play.Start();
		Play.PastNamePrompt();
		Assert.StartsWith("WorldLevelHUD", OpenCarousel());
		Assert.StartsWith("Main_Menu", Play.Do("key Escape"));
		OpenCarousel();
		// After k turns right, world k is centred at scale 1.5. Clicking its right-hand neighbour,
		// which wraps to the first world at the end, opens no level grid.
		for (int k = 0; k < Scene.WorldNames.Length; k++)
		{
			if (k > 0) Play.Do("click Right", "wait 2");
			Assert.Equal(1.5f, GameObject.Find(Scene.WorldNames[k]).transform.localScale.x, 2);
			Play.Do("click " + Scene.WorldNames[(k + 1) % Scene.WorldNames.Length]);
			Assert.DoesNotContain("SelectedWorldLevelHUD", Commands.View());
		}
		Play.Do("click Right", "wait 2", "click Left", "wait 2", "click Left", "wait 2");
		Assert.Equal(1.5f, Scene.Worlds.Beach.transform.localScale.x, 2);

		// Set to 3 so the check below shows that opening a world resets it to 0, together with the
		// unlock count and the total time.
		PlayerPrefs.SetInt("DieCounter", 3);
		string view = Play.Do("click Beach");
		Assert.StartsWith("SelectedWorldLevelHUD: \"Beach\" [Play]", view);
		Assert.Equal("World5", PlayerPrefs.GetString("worldName"));
		Assert.Equal(0, PlayerPrefs.GetInt("DieCounter"));
		Assert.Equal(1, PlayerPrefs.GetInt("_levelUnlock"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("LevelsTotalTime"));
		Assert.StartsWith("WorldLevelHUD", Play.Do("key Escape"));

		Play.Do("click Beach");
		// Clicked directly, with a single frame run, so the loading HUD is caught before gameplay
		// starts.
		UICamera.Click(Commands.Find("Play"));
		Host.Frame();
		Assert.True(Scene.LoadingHUD.activeSelf);
		Assert.False(Scene.GamePlayHUD.activeSelf);
		Host.Run(0.2f);
		Assert.True(Scene.GamePlayHUD.activeSelf);
		Assert.True(Scene.HoldHUD.activeSelf);
		Assert.False(Scene.SelectedWorldLevelHUD.activeSelf);
		Assert.False(Scene.Bigfoot.GetComponent<Rigidbody2D>().isKinematic);
	}

	[Fact]
	public void WorldGridShowsUnlockedLevelsRedUntilItCloses()
	{
		Play.Start();
		Play.PastNamePrompt();
		// Stored before the grid is activated, so the grid shows World2 with three levels
		// unlocked.
		PlayerPrefs.SetString("worldName", "World2");
		PlayerPrefs.SetInt("_levelUnlock", 3);
		Scene.SelectedWorldLevelHUD.SetActive(true);
		Host.Run(0.1f);
		UISprite[] levels = Scene.SelectedWorldLevelHUD.transform.Find("World2/Levels").GetComponentsInChildren<UISprite>();
		// The first sprite found is skipped. With _levelUnlock 3, the first two levels are red and
		// the third blue.
		Assert.Equal(new[] { "LS_IMG_RedCircle", "LS_IMG_RedCircle", "LS_IMG_BlueCircle" }, levels.Skip(1).Take(3).Select(s => s.spriteName));

		Play.Do("key Escape");
		// Closing resets every level sprite to blue and hides the world's grid.
		Assert.All(levels.Skip(1), s => Assert.Equal("LS_IMG_BlueCircle", s.spriteName));
		Assert.False(Scene.SelectedWorldLevelHUD.transform.Find("World2").gameObject.activeSelf);
	}
}
