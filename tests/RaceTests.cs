/*
 * Drives the game through whole races by sending text commands to Play.Do and checking the view
 * text it returns, along with the shared Scene handles, Time.timeScale and PlayerPrefs. Most tests
 * begin with Play.Race, or with Play.Start and then Play.PastNamePrompt, and then chain click,
 * press, wait and key commands. The asserts sit between those steps, so the order of the calls is
 * itself what is being checked. Ride and Crash wrap command sequences that several tests share.
 * Several tests set Scene.AI.noOfPlayersFinished before the finish to force a place: with 3
 * already finished, the player comes 4th.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A race from the level menu to the finish, crashes, pause and the reloads.</summary>
public class RaceTests
{
	/// <summary>
	/// Holds the throttle for the given seconds, then waits 1.5 seconds and returns the view from
	/// after that wait. Callers pass durations long enough to cross the finish, so the returned
	/// view shows the end panel.
	/// </summary>
	static string Ride(float seconds) { return Play.Do("press Throttle " + seconds, "wait 1.5"); }

	[Fact]
	public void PlayLoadsTheTrackAfterTheBoosterPanelAndTheRidersRun()
	{
		Play.Start();
		Play.PastNamePrompt();
		// Three clicks lead from the main menu, through level 1, to the loading screen.
		Assert.Contains("Loading_HUD", Play.Do("click Play", "click Level_01_Btn", "click LevelUnlockedHUD/Play"));
		Assert.Contains("Booster_HUD", Play.Do("wait 1"));
		Assert.Equal(0, Time.timeScale);
		// The turbo booster costs 25, so paying it takes the starting 500 coins down to 475.
		Assert.Contains("Payment_HUD: \"25\"", Play.Do("click Turbo"));
		Play.Do("click Payment_HUD/Pay");
		Assert.Equal(475, Scene.Score.coinOwned);
		Assert.Equal(1, Time.timeScale);
		Assert.NotNull(GameObject.Find("Level1(Clone)"));
		GameObject[] riders = GameObject.FindGameObjectsWithTag("AI");
		Assert.Equal(3, riders.Length);
		// The tint of each AI rider's BikeBody sprite is compared as a string, and all three must
		// differ.
		Assert.Equal(3, riders.Select(r => r.transform.FindChild("BikeBody").GetComponent<SpriteRenderer>().color.ToString()).Distinct().Count());
		// Riders switch to Running only after this short delay past the booster panel.
		Play.Do("wait 0.6");
		Assert.All(riders, r => Assert.Equal(CarController2D.PlayerStates.Running, r.GetComponent<CarController2D>().playerState));
		Assert.Equal(CarController2D.PlayerStates.Running, Scene.Motor.playerState);

		// A rider on its back wheel alone leans forward; on its front wheel alone, back.
		CarController2D rider = riders[0].GetComponent<CarController2D>();
		// Host.Frame advances one frame so the controller reads the new wheel flags before the
		// check.
		foreach (bool frontUp in new[] { true, false })
		{
			rider.GetComponentInChildren<FrontWheel>().isInAir = frontUp;
			rider.GetComponentInChildren<BackWheel>().isInAir = !frontUp;
			Host.Frame();
			// When frontUp is true, the expected input is front set and back clear; the second
			// pass swaps both.
			Assert.Equal((frontUp, !frontUp), (rider.playerInput.front, rider.playerInput.back));
		}
	}

	[Fact]
	public void BoosterWithoutTheCoinsOpensOutOfCoins()
	{
		Play.Start();
		Play.PastNamePrompt();
		Play.Do("click Play", "click Level_01_Btn", "click LevelUnlockedHUD/Play", "wait 1");
		Scene.Score.coinOwned = 10;
		Assert.Contains("OutOfCoins_HUD", Play.Do("click Missile", "click Payment_HUD/Pay"));
		Assert.Equal(10, Scene.Score.coinOwned);
		// Closed, it returns to the race: the bribe panel is the lose panel's, not the booster's.
		Assert.DoesNotContain("Bribe_HUD", Play.Do("click OutOfCoins_HUD/Close"));
		// Closing the out-of-coins panel leaves the race running at full speed.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ThrottleRidesCollectsCoinsAndLeadsBrakeAndLeanAct()
	{
		Play.Race();
		// Two and a half seconds of throttle from the start line, with the checks below all taken
		// at that moment.
		string view = Play.Do("press Throttle 2.5");
		Assert.True(Scene.Bigfoot.transform.position.x > 20);
		Assert.True(Scene.GamePlay.currentTime > 2);
		Assert.True(Scene.GamePlay.progressSlider.sliderValue > 0.1f);
		Assert.Contains("PlayerPosition_HUD: \"1st\"", view);
		// Coins picked up on the way must lift the balance above the starting 500.
		Assert.True(Scene.Score.coinOwned > 500);
		Rigidbody2D body = Scene.Bigfoot.GetComponent<Rigidbody2D>();
		float speed = body.velocity.magnitude;
		Play.Do("press Brake 0.3");
		// Braking for 0.3 seconds has to cut the speed by more than 5 units.
		Assert.True(body.velocity.magnitude < speed - 5);
		float angle = Scene.Bigfoot.transform.eulerAngles.z;
		Play.Do("press Forward 0.2");
		// Leaning forward must change the bike's rotation about the z axis.
		Assert.NotEqual(angle, Scene.Bigfoot.transform.eulerAngles.z);
	}

	[Fact]
	public void PauseFreezesTheRaceAndContinueOptionsAndMenuWork()
	{
		Play.Race();
		Assert.Contains("PauseHUD", Play.Do("click PauseButton"));
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(CarController2D.PlayerStates.Pause, Scene.Motor.playerState);
		Assert.DoesNotContain("PauseHUD", Play.Do("click Continue"));
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(CarController2D.PlayerStates.Running, Scene.Motor.playerState);
		// Escape toggles the pause panel: the first press opens it and the second closes it.
		Assert.Contains("PauseHUD", Play.Do("key Escape"));
		Assert.DoesNotContain("PauseHUD", Play.Do("key Escape"));
		// The "background" command also opens the pause panel.
		Assert.Contains("PauseHUD", Play.Do("background"));
		Assert.Contains("Options_HUD", Play.Do("click PauseHUD/Options"));
		Assert.Contains("PauseHUD", Play.Do("click Options_HUD/Back"));
		Assert.StartsWith("Main_Menu", Play.Do("click PauseHUD/Menu"));
		// Going to the menu from the pause panel puts the time scale back to 1.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void PauseMutesTheRaceAndSoundOffKeepsItMuted()
	{
		Play.Race();
		AudioSource race = Scene.AudioManager.GetComponent<AudioSource>();
		Assert.False(race.mute);
		// The race music on the AudioManager plays unmuted at volume 0.3.
		Assert.Equal(0.3f, race.volume);
		Play.Do("click PauseButton");
		Assert.True(race.mute);
		Play.Do("click Continue");
		Assert.False(race.mute);
		// Turning sound off in Options while paused stores "OFF" under the Sound key, so the music
		// stays muted after Continue.
		Play.Do("click PauseButton", "click PauseHUD/Options", "click Sound", "click Options_HUD/Back", "click Continue");
		Assert.Equal("OFF", PlayerPrefs.GetString("Sound"));
		Assert.True(race.mute);
	}

	[Fact]
	public void FinishingFirstShowsTheWinPanelAndSavesLapAndStars()
	{
		Play.Race();
		// Past the ramp the riders part; each one's top speed follows its own distance behind.
		Play.Do("press Throttle 7");
		// Each AI's expected top speed depends on how far it is behind the player. For example, if
		// the player's progress is 0.6, an AI at 0.55 trails by 0.05, which is under 0.1, so it
		// gets 30; an AI at 0.45 trails by 0.15 and gets 80. An AI ahead of the player gives a
		// negative gap and also gets 30.
		Assert.All(GameObject.FindGameObjectsWithTag("AI"), ai => Assert.Equal(Scene.GamePlay.progress - ai.GetComponent<AIController>().progress < 0.1f ? 30 : 80,
			ai.GetComponent<AIPlayer>()._AiParams._MaxSpeed));
		string view = Ride(8);
		Assert.Contains("ScoreScreen: \"You Finished 1st!\" \"Level Cleared\"", view);
		// Stars are counted by their sprite name; a first-place finish lights all three.
		Assert.Equal(3, Scene.Over.stars.Count(s => s.spriteName == "Game_Over_IMG_star"));
		float lap = PlayerPrefs.GetFloat("BestLap1");
		// The best lap for level 1 is saved under BestLap1, must fall between 5 and 60 seconds,
		// and is shown on the win panel through FormatTime.
		Assert.True(lap > 5 && lap < 60);
		Assert.Equal(Scene.Over.FormatTime(lap), Scene.Over.bestLapWin.text);
		Assert.Equal(3, PlayerPrefs.GetFloat("Stars1"));
	}

	[Fact]
	public void EveryThirdLevelAsksForAReviewBeforeTheWinPanel()
	{
		// Level 3 has a longer track, hence Ride(25). The rating panel comes before the win panel,
		// and Later lets the win panel through.
		Play.Race(3);
		Assert.Contains("Rating_HUD", Ride(25));
		Assert.Contains("ScoreScreen: \"You Finished 1st!\"", Play.Do("click Later"));
	}

	[Fact]
	public void APlaceBehindTheLastClearingOneLosesWithNoStars()
	{
		Play.Race();
		// A rider who rolls back through the finish and in again is counted once.
		Transform ai = GameObject.FindGameObjectWithTag("AI").transform;
		// The first AI is placed at the finish collider's x, then 5 units back, then at the finish
		// again, with 0.1 seconds run after each move.
		float end = GameObject.Find("EndCollider").transform.position.x;
		foreach (float x in new[] { end, end - 5, end })
		{
			ai.position = new Vector3(x, ai.position.y, 0);
			Host.Run(0.1f);
		}
		Assert.Equal(1, Scene.AI.noOfPlayersFinished);
		// With two riders marked as finished, the player comes third, which loses and saves 0
		// stars.
		Scene.AI.noOfPlayersFinished = 2;
		Assert.Contains("GameLose_HUD: \"You Finished 3rd!\"", Ride(15));
		Assert.Equal(0, PlayerPrefs.GetFloat("Stars1"));
	}

	/// <summary>Rides off and leans back until the rider's head hits the ground.</summary>
	static void Crash() { Play.Do("press Throttle 1.5", "press Back 1.5"); }

	[Fact]
	public void CrashShowsTheRagdollCountsDownAndRespawnsLeavingOutThePause()
	{
		Play.Race();
		Crash();
		Assert.Equal(CarController2D.PlayerStates.Die, Scene.Motor.playerState);
		// On death the bike's ragdoll child is switched off and the CharacterDragable object is
		// switched on.
		Assert.True(Scene.Motor.CharacterDragable.activeSelf);
		Assert.False(Scene.Bigfoot.transform.FindChild("2D ragdoll side view").gameObject.activeSelf);
		Assert.Equal("3", Scene.Over.countDownDisplay.text);
		// Stores the crash position and the lap time at the crash, so the respawn point and the
		// timer can be checked after the countdown.
		float crashX = ResetBikePosition.playerPosition.x, lap = Scene.GamePlay.currentTime;
		Play.Do("wait 3.5");
		Assert.Equal(CarController2D.PlayerStates.Running, Scene.Motor.playerState);
		// The bike must respawn within 1 unit of where it crashed.
		Assert.True(Mathf.Abs(Scene.Bigfoot.transform.position.x - crashX) < 1);
		// About a second ridden since the respawn; the three seconds down are left out.
		Assert.True(Scene.GamePlay.currentTime - lap < 2);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LosePanelOffersALifeByTheDistanceLeftAndABribe()
	{
		Play.Race();
		Crash();
		Play.Do("wait 3.5");
		Scene.AI.noOfPlayersFinished = 3;
		Assert.Contains("GameLose_HUD: \"You Finished 4th!\" \"Level Failed\"", Ride(15));
		Assert.NotEqual("", Scene.Over.thisLapLose.text);
		Assert.Equal("-- : -- : --", Scene.Over.bestLapLose.text);
		// The price of a life is 100 coins per unit of distance left to the finish, cut down to a
		// whole number; a distance of 0.8 gives 80. Requiring more than 50 means more than 0.5
		// units remained.
		int price = (int)(100 * Scene.ResetBike.GetDistanceToFinish());
		Assert.True(price > 50);
		Assert.Contains("GetLife_HUD: \"Get a life\" \"" + price + "\"", Play.Do("click GetLife"));
		Assert.Contains("GameLose_HUD", Play.Do("click GetLife_HUD/Close"));
		// The bribe to clear level 1 costs a flat 100 coins.
		Assert.Contains("Bribe_HUD: \"LEVEL 1\" \"100 coins\"", Play.Do("click ClearLevel"));
		Assert.Contains("GameLose_HUD", Play.Do("click Refuse"));
		int coins = Scene.Score.coinOwned;
		// Paying for a life takes exactly the shown price, and the bike respawns at the stored
		// reset position in the Running state.
		Assert.DoesNotContain("GameLose_HUD", Play.Do("click GetLife", "click GetLife_HUD/Pay", "wait 1"));
		Assert.Equal(coins - price, Scene.Score.coinOwned);
		Assert.True(Mathf.Abs(Scene.Bigfoot.transform.position.x - ResetBikePosition.playerPosition.x) < 1);
		Assert.Equal(CarController2D.PlayerStates.Running, Scene.Motor.playerState);
	}

	[Fact]
	public void BribePaysThePriceAndReturnsToTheCarouselUnlocked()
	{
		Play.Race();
		Scene.AI.noOfPlayersFinished = 3;
		Ride(15);
		// Opening GetLife first checks that a whole-number price is shown before the bribe path is
		// taken.
		Assert.Matches("GetLife_HUD: \"Get a life\" \"\\d+\"", Play.Do("click GetLife"));
		int coins = Scene.Score.coinOwned;
		string view = Play.Do("click ClearLevel", "click Bribe_HUD/Pay", "wait 0.5");
		Assert.StartsWith("WorldLevelHUD", view);
		Assert.Contains("\"Level 2 is Unlocked\"", view);
		// Paying the bribe takes 100 coins and returns to the world carousel, where level 2 is
		// announced as unlocked.
		Assert.Equal(coins - 100, Scene.Score.coinOwned);
		// The unlock message is gone within five seconds.
		Assert.DoesNotContain("Unlocked", Play.Do("wait 5"));
	}

	[Fact]
	public void RestartMenuAndNextReloadTheScene()
	{
		Play.Race();
		Ride(15);
		// Restart reloads straight into the booster panel rather than the main menu.
		string view = Play.Do("click ScoreScreen/Restart", "wait 0.2");
		Assert.Contains("Booster_HUD", view);
		Assert.DoesNotContain("Main_Menu", view);
		// Closing the booster panel and waiting lets the reloaded race start.
		Play.Do("click Booster_HUD/Close", "wait 0.6");
		Ride(15);
		Assert.StartsWith("WorldLevelHUD", Play.Do("click ScoreScreen/Menu", "wait 0.2"));

		Play.Race();
		Scene.AI.noOfPlayersFinished = 3;
		Ride(15);
		Assert.StartsWith("Shop_HUD", Play.Do("click GameLose_HUD/Shop", "wait 0.2"));

		Play.Race();
		// With level 2 already unlocked, finishing level 1 reads "Level Already Cleared" instead
		// of "Level Cleared".
		PlayerPrefs.SetInt("UnlockedLevel", 2);
		view = Ride(15);
		Assert.Contains("\"Level Already Cleared\"", view);
		Assert.DoesNotContain("\"Level Cleared\"", view);
		// Next loads level 2, saves CurrentLvl as 2 and spawns the Level2 clone.
		view = Play.Do("click ScoreScreen/Next", "wait 1");
		Assert.Contains("\"LEVEL:2\"", view);
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentLvl"));
		Assert.NotNull(GameObject.Find("Level2(Clone)"));
	}

	[Fact]
	public void LevelCompletePanelButtonsDoWhatTheySay()
	{
		Play.Race();
		// Opens the level-complete panel by hand, without finishing a race.
		Scene.LevelCompleteHUD.SetActive(true);
		Play.Do("click LevelComplete_HUD/Times");
		Assert.Equal("00:00:00", Scene.LevelCompleteHUD.transform.FindChild("BestTime").GetComponent<UILabel>().text);
		Assert.Contains("WorldComplete_HUD", Play.Do("click WorldComplete"));
		// The world-complete panel stops time; after Levels, the time scale is set back to 1 by
		// hand before the next part.
		Assert.Equal(0, Time.timeScale);
		Assert.StartsWith("WorldLevelHUD", Play.Do("click WorldComplete_HUD/Levels", "wait 0.2"));
		Time.timeScale = 1;

		Scene.LevelCompleteHUD.SetActive(true);
		// Restart is clicked twice with waits in between, and the panel must still be open
		// afterwards.
		Play.Do("click LevelComplete_HUD/Restart", "wait 1", "click LevelComplete_HUD/Restart", "wait 1.5");
		Assert.True(Scene.LevelCompleteHUD.activeSelf);
		Assert.StartsWith("Main_Menu", Play.Do("click LevelComplete_HUD/Menu", "wait 0.2"));
		// After Menu, the loaded level name must still be Scene.Name.
		Assert.Equal(Scene.Name, Application.loadedLevelName);
	}
}
