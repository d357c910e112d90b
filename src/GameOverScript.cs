/*
 * Runs the end-of-race and in-race menus for a 2D vehicle racing level: it listens for the win and
 * lose events, picks the matching panel, and handles the purchases offered on the way (revive,
 * level skip, boosters). Single-player results go through optional ad or rating prompts before the
 * win or lose panel appears. Multiplayer results are reported to GameManagerScript, and a lost run
 * there is followed by a countdown and a respawn. Navigation always reloads the active scene, and
 * PlayerPrefs keys written beforehand record what the reload is for. The booster panel opens at
 * Start with time frozen, and a cooldown started by ResetBoosters is run down each frame in
 * Update.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using System.Collections.Generic;
using Prime31;
using UnityEngine.UI;

public class GameOverScript : MonoBehaviour 
{

	/// <summary>
	/// Holds the last instance whose Start ran, so it stays null until Start has run.
	/// </summary>
	public static GameOverScript pInstance
	{
		get { return mInstance; }
	}
	#region Variable Declarations

	public CarController2D		MotorRef;
	public AudiomanagerScript	AudioManagerRef;

	public GameObject 	mainMenu_HUD;
	public GameObject	levelSelection_HUD;
	public GameObject   pause_HUD;
	public GameObject	shop_HUD;
	public GameObject	exitMultiplayerHUD;
	public UILabel		levelUnlockText;
	public GameObject 	playerPositionHUD;
	public GameObject	Ranking_HUD;

	public LevelManager lvlMgr;	
	public ScoreKeeper	scrMgr;

	public GameObject gameWin_HUD;
	public GameObject scorescreen_object;
	public UISprite[] stars;

	public string 	  starSpriteName;
	public UILabel	  thisLapWin;
	public UILabel	  bestLapWin;
	
	public GameObject gameLose_HUD;
	public GameObject Bribe_HUD;
	public GameObject Bg_Image;
	public UILabel getLifeLabel;
	public GameObject getLifeHUD;
	public UILabel 	  thisLapLose;
	public UILabel	  bestLapLose;
	
	public UILabel	  coinRequirement;
	public UILabel	  bribeLvlLabel;

	public UILabel gatLifeCoinsLabel;
	public UILabel countDownDisplay;
	public UILabel waitTimeDisplay;
	public UILabel boosterCostLabel;

	/// <summary>
	/// Kept for share data, though the Facebook share below builds its own values.
	/// </summary>
	private Dictionary<string, string[]> FeedProperties = new Dictionary<string, string[]>();

	/// <summary>
	/// Coins needed to skip a level, indexed directly by lvlMgr.currentLevel, so index 0 is never
	/// read for level 1.
	/// </summary>
	public int[] price;
	private Vector3 localScale;
	public GameObject outOfCoins_HUD;
	public int playerPosition;
	LevelManager.KeyPair keyPair;
	GamePlayScript GamePlayScriptRef;
	
	public float 	starScored;
	private float 	lapTime;
	public bool		isWait;
	private string 	timeTaken;
	private int 	minutes;
	private int 	seconds;
	private int 	hundredths;
	public string lapTimeString;
	
	

	private static GameOverScript mInstance = null;

	public GameObject MultiplayerGameOverHUD;
	public GameObject GamePlayHUD;
	public GameObject booster_Hud;
	public GameObject payment_Hud;
	public GameObject coins_Label;
	public GameObject icon_Turbo;
	public GameObject icon_missile;
	public GameObject icon_Dust;
	

	GameObject currentBooster;

	ResetBikePosition rstBikePos;

	/// <summary>
	/// Price of the booster picked last; the booster selectors overwrite this starting value before
	/// PayByCoins reads it.
	/// </summary>
	private int boosterAmount = 2;

	/// <summary>
	/// Per-level increase in the revive price used by GetLife and GetLifePay.
	/// </summary>
	public float CoinMultiplier = 50;
	

	#endregion

	void OnEnable()
	{		
		// Handlers are added on enable and removed in OnDisable so a disabled screen never reacts
		// to race results.
		BodyTrigger_.OnWin += GameWinHandler;
		BodyTrigger_.OnLose += GameLoseHandler;		
		GamePlayScriptRef = FindObjectOfType<GamePlayScript>();
		finishNow.SetActive(false);
	}

	void OnDisable()
	{
		BodyTrigger_.OnWin -= GameWinHandler;
		BodyTrigger_.OnLose -= GameLoseHandler;

		if(finishNow!=null)
			finishNow.SetActive(false);
	}

	// Use this for initialization
	void Start () 
	{
		// Other scripts reach this object through pInstance, which is only valid from this point
		// on.
		mInstance = this;
		GameObject carObj=GameObject.Find("Bigfoot");
		if(carObj!=null)
			rstBikePos = carObj.GetComponent<ResetBikePosition>();

		noofTimesFailed   = 0;
		coinsSpent = 0;
		// Scale given to each earned star sprite in SetWinPanel.
		localScale = new Vector3(198, 190, 1);
		selected_Booster = BoostersType.none;
		// Each level starts on the booster choice with Time.timeScale at 0, so nothing moves until
		// a booster is paid for or the panel is closed.
		EnableBoosterHud();
	}

	void Update()
	{
		// The back key closes whichever panel is open, checked in this order; only the first
		// active one is handled, and with none open the game is paused.
		if( Input.GetKeyDown(KeyCode.Escape) )
		{
			Debug.Log("GameOver");
			if( gameWin_HUD.activeSelf)
			{
				RestartToMainMenu();
			}
			else if(MultiplayerGameOverHUD.activeSelf)
			{
				MultiplayerMenu();
			}
			else if( gameLose_HUD.activeSelf )
			{
				RestartToMainMenu();
			}
			
			else if(shop_HUD.activeSelf)
			{
				Close_ShopHud();
			}
			
			else if(outOfCoins_HUD.activeSelf)
			{
				Close_OutOfCoins();
			}
			
			else if(Bribe_HUD.activeSelf)
			{
				Bribe_HUD.SetActive(false);
				gameLose_HUD.SetActive(true);
			}
			else if(getLifeHUD.activeSelf)
			{
				Close_GetLifePanel();
			}
			else if(pause_HUD.activeSelf)
			{
				// Resuming from pause sets the car running again and restores normal time.
				CheckToFinish.LevelCompleteFlag = true;
				MotorRef.playerState = CarController2D.PlayerStates.Running;
				Time.timeScale = 1.0f;
				pause_HUD.SetActive(false);
			}
			
			else if(exitMultiplayerHUD.activeSelf)
			{
				GamePlayScript.pInstance.CancelExitMultiplayer();
			}
			else if( scorescreen_object.activeSelf )
			{
				scorescreen_object.SetActive(false);
				gameWin_HUD.SetActive(true);
			}
			else if( Ranking_HUD.activeSelf )
			{
			}
			else if( booster_Hud.activeSelf)
			{
				Close_BoosterHud( );
			}
			else if( payment_Hud.activeSelf )
			{
				Close_BoosterHud( );
			}
			else
			{
				GamePlayScript.pInstance.PauseHUDActive();
			}
			
			
		}

		if(isBoosterEnable)
		{
			// The overlay empties as the cooldown passes; with boosterResetDuration 10 and 4
			// seconds gone the fill is 1 - 0.4 = 0.6, and past 10 seconds it is clamped to 0.
			float fillAmount=1-((Time.time-boosterActivatedTime)/boosterResetDuration);
			if (fillAmount<0) 
				fillAmount=0;
			boosterOverlay.fillAmount=fillAmount;

			// Once the cooldown is over the booster button takes input again and the cooldown flag
			// clears, which lets ResetBoosters start a new one.
			if(Time.time-boosterActivatedTime>boosterResetDuration)
			{
				if (currentBooster!=null) 
				{
					currentBooster.GetComponent<UIButton>().enabled=true;
					currentBooster.GetComponent<UIButtonScale>().enabled=true;
				}
				
				isBoosterEnable=false;
			}
		}
		
	
	}

	public string FormatTime( float totalTime )
	{
		// The cast applies to totalTime before the division, so 75.25 seconds gives 1 minute, 15
		// seconds and (7525 % 100) 25 hundredths, shown as 01:15:25.
		minutes 	= (int) totalTime / 60;
		seconds 	= (int) totalTime % 60;
		hundredths = (int) (totalTime * 100f) % 100;
		// A zero time, such as a missing best lap, shows the dash placeholder.
		if( totalTime == 0 )
		{
			timeTaken = "-- : -- : --";
		}
		else
		{
			timeTaken = string.Format( "{0:00}:{1:00}:{2:00}", minutes, seconds, hundredths ); 
		}
		
		return timeTaken;
	}

	void RestartToLevelSelection()
	{
		// The same scene is reloaded each time; the stored key is the only thing that separates
		// this from a plain restart.
		PlayerPrefs.SetString( "ReloadWorldLevel", "ReloadWorldLevel" );
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	void RestartToMainMenu()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	void RestartToShop()
	{
		PlayerPrefs.SetString("ReloadWorldLevel","ShopScreen");
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	void GameWinHandler( bool isAI )
	{
		// In single-player only the human player's win matters; an AI finish is ignored here.
		if(!RetainedUserPicksScript.Instance.multiplayerGame)
		{
			if(!isAI)//player
			{
				playerPositionHUD.SetActive(false);
				// While an AI player object exists, a player win is passed to that AI and the
				// level restarts at once.
				GameObject gameObjRef=GameObject.Find("PfAIPlayer");
				if(gameObjRef!=null)
				{
					AIPlayer aiPlayer = gameObjRef.GetComponent<AIPlayer>();
					aiPlayer.GameWon();
					OnRestart();

				}
				else
				{
					// Place equals the number of racers already finished, which SetWinPanel turns
					// into stars.
					playerPosition = AIManager.pInstance.noOfPlayersFinished;
					gameWin_HUD.GetComponent<GameOverCleared>().AssignData();
					// The short delay lets GameOverCleared fill its data before the panel chain
					// starts.
					Invoke("UpdateWinHUD", 0.5f);
				}
			}
		}
		else
		{
			// The local id comes from the online or the nearby multiplayer controller, depending
			// on the mode.
			if(RetainedUserPicksScript.Instance.googlePlayMultiplayer)
			{
				GameManagerScript.pInstance.TargetReached(MultiplayerController.Instance.GetMyParticipantId(),GamePlayScriptRef.currentTime);
				
			}
			else
			{
				GameManagerScript.pInstance.TargetReached(NearByPlayerController.Instance.GetMyEndPointId(),GamePlayScriptRef.currentTime);
			}
			GameManagerScript.pInstance.SendTargetReached(GamePlayScriptRef.currentTime);
		}
	}
	
	void GameLoseHandler(bool isAI)
	{
		if(!RetainedUserPicksScript.Instance.multiplayerGame)
		{
			if(!isAI)//player
			{
				playerPositionHUD.SetActive(false);
				CheckToFinish.LevelCompleteFlag = false;
				// Records when the run stopped on the reset script before any respawn.
				rstBikePos.pauseTime=Time.time;
				GameObject gameObjRef=GameObject.Find("PfAIPlayer");
				if(gameObjRef!=null)
				{
					AIPlayer aiPlayer = gameObjRef.GetComponent<AIPlayer>();
					aiPlayer.GameLost();
					OnRestart();
					
				}
				else if(MotorRef.playerState == CarController2D.PlayerStates.LevelFinish)
				{
					// A fall after the finish state goes straight to the lose result; any other
					// fall respawns the player after 3 seconds.
					UpdateLoseHUD();
				}
				
				else
				{
					Invoke("ReSpawnPlayer",3);
				}
			}
			else
			{
			}
		}
		else
		{
			// In multiplayer a loss never ends the race; the player is respawned after a
			// countdown.
			StartCoroutine(DelayTime());
		}
		
		
	}

	void UpdateWinHUD()
	{
		AudioManagerRef.StopAllSound();	
		// Every third level, until the rating has been given, a rating prompt appears first, and
		// Review or CancelReview then continue to the win panel.
		if(!PlayerPrefs.HasKey("Reviewd")&&lvlMgr.currentLevel%3==0)
		{
			Bg_Image.SetActive(true);
			Rating_HUD.SetActive(true);
		}
		else if(AdmobInterstitialManager.pInstance!=null)
	    {
			// Passes itself and the name of the continuation method instead of calling it here.
			AdmobInterstitialManager.pInstance.ShowAdInterstitial(this,"DelayedUpdateWinHUD");		
		}
		else
		{
			DelayedUpdateWinHUD();
		}
	}

	void DelayedUpdateWinHUD()
	{
		StartCoroutine(SetWinPanel());
		Bg_Image.SetActive(true);
		scorescreen_object.SetActive(true);
		if(Analytics.pInstance!=null)
		{
			if(PlayerPrefs.HasKey("_levelUnlock"))
			{
				Analytics.pInstance.LogEvent("InGame ","Level Finished Successfully "+PlayerPrefs.GetString("worldName"),"Level "+PlayerPrefs.GetInt("_levelUnlock").ToString(),5); 
			}
		}
		AudioManagerRef.StopAllSound();	
		AudioManagerRef.GameWinSound();	
		Debug.Log("Win Sound");
	}	

	IEnumerator SetWinPanel()
	{
		// First place gives 3 stars, second 2, third 1; stars are filled from index 1, so element
		// 0 is never changed.
		starScored = 4-playerPosition;
		scrMgr.SetBestStar(lvlMgr.currentLevel, starScored);       
		string dates = "2016-04-22";
		if(VMSocialApiManager.Instance != null)
		{
			// Sends the race time in whole milliseconds, e.g. 42.5 seconds as 42500.
			VMSocialApiManager.Instance.PostScore (lvlMgr.currentLevel.ToString(),(long)(GamePlayScriptRef.currentTime*1000), (long)scrMgr.percent, dates, HttpVMSocialApiImplementation.GEOIP_COUNTRY);
		}
		
		for(int i = 1; i <= starScored; i++)
		{
			stars[i].spriteName = starSpriteName;
			stars[i].transform.localScale = localScale;
		}
		Debug.Log(starScored);

		lapTime    = GamePlayScriptRef.currentTime;        
		thisLapWin.text = FormatTime( lapTime );
		lapTimeString = FormatTime( lapTime );
		// The best lap is read after SetBestStar has run above.
		lapTime    = scrMgr.GetBestLap( lvlMgr.currentLevel );             
		bestLapWin.text = FormatTime( lapTime );
		yield return null;
	}

	void OnShareReplay()
	{
		Debug.Log("ShareReplay_Btn");
	}

	void OnNextLevel()
	{
		Debug.Log("Next_Btn");
		// Next level index is the current one plus one, used directly as an index into levelData.
		ProcessNextLevel( lvlMgr.currentLevel + 1 );
	}
	
	void OnFacebookShare()
	{	
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			// Logs in first when needed and runs the share once login completes.
			if(FB.IsLoggedIn)
			{
				ShareData();	
			}
			else
			{
				FaceBookAPI.fbmanager.OnFBLogin(ShareData);	
			}
			Debug.Log("FaceBook_Btn");
		}
		else
		{
			EtceteraAndroid.showToast("Active internet not found!", true);
		}
	}
	private void ShareData()
	{
		if(Analytics.pInstance!=null)
		{
			Analytics.pInstance.LogEvent("FaceBook ","Share","Score Shared Successfully",5); 
		}
		Debug.Log("share fb data");
		
		Dictionary<string,string> feedData = new Dictionary<string,string>();
		// The post message carries the stored SCORE value appended to the title text.
		feedData.Add("message","Hill Climber Bike Race"+PlayerPrefs.GetInt("SCORE")); 
		feedData.Add("link", "https://play.google.com/store/apps/details?id=com.zenronex.hillclimbing");
		System.Uri linkuri=new System.Uri("https://play.google.com/store/apps/details?id=com.zenronex.hillclimbing");
		

		FB.FeedShare(
			string.Empty,
			linkuri,
			"Hill Climbing Bike Race",
			"Hill Climbing Bike Race is a finite bike racing game ",
			"Climbing on the hills with bike is more thrilling and interesting ",
			new System.Uri("http://www.hillclimbstudio.example/iphone/products/hillclimber.png"),
			string.Empty,
			
			PostCallBack
			);
	}
	private void PostCallBack(IShareResult response)
	{
		Debug.Log("postcallback"+response.RawResult);
		// A share counts as done only if it was not cancelled, reported no error and returned a
		// post id.
		if(response.Cancelled || !string.IsNullOrEmpty(response.Error ) || string.IsNullOrEmpty(response.PostId))
		{
			EtceteraAndroid.showToast("Sharing failed!", true);
		}
		else
		{
			EtceteraAndroid.showToast("Shared Successfully", true);
		}
		
	}
	void ProcessNextLevel( int level )
	{
		// These keys describe the next level for the scene that is reloaded after the 0.1-second
		// delay.
		PlayerPrefs.SetString("worldName",levelData[level].worldName);
		PlayerPrefs.SetInt("DieCounter",1);
		PlayerPrefs.SetInt("_levelUnlock",levelData[level].lvl);
		PlayerPrefs.SetInt("_levelUnlockId",level);
		PlayerPrefs.SetFloat("LevelsTotalTime", 0);
		gameObject.SetActive(false);
		gameWin_HUD.SetActive(false);
		levelSelection_HUD.SetActive(true);
		Invoke("GotoNextLevel",0.1f);		
	}
	
	void GotoNextLevel()
	{
		PlayerPrefs.SetString("NextLevel","NextLevel");
		Application.LoadLevel(Application.loadedLevel);
	}
	
	void UpdateLoseHUD()
	{
		Debug.Log("Loss Functionalities Removed");
		// The failed panel gets its data before the ad or the panel itself is shown.
		gameLose_HUD.GetComponent<GameOverFailedScript>().AssignData();
		AudioManagerRef.StopAllSound();
		
		if(AdmobInterstitialManager.pInstance!=null)
		{
			AdmobInterstitialManager.pInstance.ShowAdInterstitial(this,"DelayedUpdateLoseHUD");
			
		}
		else
		{
			DelayedUpdateLoseHUD();
		}
	}

	void GetLife()
	{		
		// Marks the revive as the pending purchase so Close_OutOfCoins can return to the revive
		// panel.
		GameManagerScript.pInstance.myShopping = GameManagerScript.ShoppingType.GetLife;	
		PlayerDead();
		// Revive price is (100 + (level - 1) * CoinMultiplier) times the value of
		// GetDistanceToFinish; for level 3 with a multiplier of 50 and a value of 0.5 that is 200
		// * 0.5 = 100 coins.
		gatLifeCoinsLabel.text =((int)((100+(lvlMgr.currentLevel-1) * CoinMultiplier)*rstBikePos.GetDistanceToFinish())).ToString();
		getLifeHUD.SetActive(true);
		if(!RetainedUserPicksScript.Instance.multiplayerGame)
			AIManager.pInstance.PauseAllAIPlayers();
	}

	void DelayedUpdateLoseHUD()
	{
		PlayerDead();
		gameLose_HUD.SetActive(true);
		if(Analytics.pInstance!=null)
		{
			if(PlayerPrefs.HasKey("_levelUnlock"))
			{
				Analytics.pInstance.LogEvent("InGame ","Level Failed "+PlayerPrefs.GetString("worldName"),"Level "+PlayerPrefs.GetInt("_levelUnlock").ToString(),5); 
			}
		}
		AudioManagerRef.StopAllSound();	
		AudioManagerRef.GameLoseSound();	
		Debug.Log("Lose Sound");
		lapTime    = GamePlayScriptRef.currentTime;        
		thisLapLose.text = FormatTime( lapTime ); 
		lapTime    = scrMgr.GetBestLap( lvlMgr.currentLevel );          
		bestLapLose.text = FormatTime( lapTime );          
	}

	void PlayerDead()
	{
		// Counts every failure or revive offer during this level.
		noofTimesFailed ++;
		Bg_Image.SetActive(true);
	}

	void ClearLevel()
	{
		Debug.Log("ClearLevel_Btn");
		GameManagerScript.pInstance.myShopping = GameManagerScript.ShoppingType.ClearLevel;	
		gameLose_HUD.SetActive(false);
		Bribe_HUD.SetActive(true);
		// The same price entry is checked later in OnPay, so the label always matches the charge.
		bribeLvlLabel.text = "LEVEL "+ lvlMgr.currentLevel.ToString();
		coinRequirement.text = price[lvlMgr.currentLevel].ToString() + " coins";
	}

	void OnMenuHUD()
	{
		Debug.Log("Menu_Btn");
		RestartToLevelSelection();
	}

	void OnRestart()
	{
		// Time is restored before reloading in case a panel had frozen it.
		Time.timeScale = 1;
		PlayerPrefs.SetString( "Restart", "Restart_Level" );
		PlayerPrefs.SetInt("DieCounter",1);
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	void OnPay()
	{
		Debug.Log("Pay_Btn");
		// Enough coins unlock the level at once; otherwise the player is sent to the out-of-coins
		// panel.
		if( scrMgr.coinOwned >= price[lvlMgr.currentLevel])
		{
			UnLockLevel();
			return;
		}
		Debug.Log("Insufficient Funds!");
		EtceteraAndroid.showToast("Insufficient Funds!", true);
		Bribe_HUD.SetActive(false);
		outOfCoins_HUD.SetActive(true);
	}

	public void UnLockLevel()
	{
		// Skipping a level records a full 3 stars for it and moves the unlocked count up by one
		// before returning to level selection.
		scrMgr.coinOwned    -= price[lvlMgr.currentLevel];
		lvlMgr.levelUnlocked ++;					
		scrMgr.SetBestStar(lvlMgr.currentLevel, 3);
		string _message = "Level " + lvlMgr.levelUnlocked + " is Unlocked";
		PlayerPrefs.SetString("DispMessage", _message);
		RestartToLevelSelection();
	}

	void OnRefuse()
	{
		Debug.Log("Refuse_Btn");
		Bribe_HUD.SetActive(false);
		gameLose_HUD.SetActive(true);	    
	}

	void BuyCoins()
	{
		Debug.Log("BuyCoins_Btn");
		outOfCoins_HUD.SetActive(false);
		shop_HUD.SetActive(true);
	}
	
	void ShowVideo()
	{
		Debug.Log("ShowVideo_Btn");
	}

	void WaitForThreeSecs()
	{
		isWait = true;
		rstBikePos.GameRestart();
	}

	void Close_OutOfCoins()
	{
		outOfCoins_HUD.SetActive(false);
		// Leaving the out-of-coins panel reopens the panel whose purchase failed, as stored in
		// myShopping.
		if(GameManagerScript.pInstance.myShopping == GameManagerScript.ShoppingType.GetLife)
		{
			getLifeHUD.SetActive(true);
		}
		else if(GameManagerScript.pInstance.myShopping == GameManagerScript.ShoppingType.ClearLevel)
		{
			Bribe_HUD.SetActive(true);
		}

		// Also clears any booster choice and restores normal time.
		Close_BoosterHud( );
	}

	void GetLifeCoins()
	{
		GetLifePay();
	}

	void GetLifeWatchVideo()
	{
		ShowVideo();
	}

	void Close_GetLifePanel()
	{
		getLifeHUD.SetActive(false);
		// Declining the revive leads to the normal failed result.
		DelayedUpdateLoseHUD();
	}

	void GetLifePay()
	{
		Debug.Log("GetLife_Pay_Btn");
		// The price is computed afresh from the current distance for the check, the charge and the
		// spent total alike.
		if( scrMgr.coinOwned >=(int)((100+(lvlMgr.currentLevel - 1) * CoinMultiplier)*rstBikePos.GetDistanceToFinish()))
		{
			scrMgr.coinOwned -= (int)((100+(lvlMgr.currentLevel - 1) * CoinMultiplier)*rstBikePos.GetDistanceToFinish());
			coinsSpent += (int)((100+(lvlMgr.currentLevel - 1) * CoinMultiplier)*rstBikePos.GetDistanceToFinish());
			// After a paid revive the bike is reset in place of showing the failed panel.
			PlayerPrefs.SetInt("DieCounter",1);
			rstBikePos.GameRestart();
			return;
		}
		Debug.Log("Insufficient Funds!");
		EtceteraAndroid.showToast("Insufficient Funds!", true);
		getLifeHUD.SetActive(false);
		outOfCoins_HUD.SetActive(true);
	}

	public void Close_ShopHud()
	{		
		shop_HUD.SetActive(false);
		// The shop is only reached from the out-of-coins flow, so closing it returns to the revive
		// offer.
		getLifeHUD.SetActive(true);
	}

	public IEnumerator DelayTime()
	{
		Bg_Image.SetActive(true);
		countDownDisplay.gameObject.SetActive(true);
		countDownDisplay.text = "3";                         
		// WaitForSeconds follows scaled time, so the count stalls while Time.timeScale is 0.
		yield return new WaitForSeconds( 1f );      
		countDownDisplay.text = "2";                         
		yield return new WaitForSeconds( 1f );      
		countDownDisplay.text = "1";                         
		yield return new WaitForSeconds( 1f );      
		countDownDisplay.gameObject.SetActive(false);
		if(RetainedUserPicksScript.Instance.multiplayerGame)
		{
			PlayerPrefs.SetInt("DieCounter",1);
			rstBikePos.GameRestart();	
			// The opponent is told about the respawn so both sides stay in step.
			GameManagerScript.pInstance.SendRespawnOpponent();
		}
		Bg_Image.SetActive(false);
	}

	public void MultiplayerGameOverPanel()
	{		
		if(MultiplayerGameOverHUD.activeSelf)
		{
			// Running the panel's OnEnable again refreshes a panel that is already visible.
			MultiPlayerGameOver.pInstance.OnEnable();
			return;
		}
		// The result panel opens only once the local car has reached the finish state.
		if(MotorRef.playerState == CarController2D.PlayerStates.LevelFinish)
		{				
			MultiplayerGameOverHUD.SetActive(true);
			Bg_Image.SetActive(true);
			AudioManagerRef.StopAllSound();	
			Debug.Log("Win Sound");
			return;
		}
	}

	public void MultiplayerMenu()
	{		
		RetainedUserPicksScript.Instance.ResetMultiplayerData();
		if(AdmobInterstitialManager.pInstance!=null)
		{
			// An empty method name means nothing is called back after the ad; the scene reloads
			// right away.
			AdmobInterstitialManager.pInstance.ShowAdInterstitial(this,string.Empty);
		}
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	public IEnumerator WaitThreeSecs()
	{
		waitTimeDisplay.transform.parent.gameObject.SetActive(true);
		waitTimeDisplay.text = "3";                          
		yield return new WaitForSeconds( 1f );      
		waitTimeDisplay.text = "2";                          
		yield return new WaitForSeconds( 1f );      
		waitTimeDisplay.text = "1";                          
		yield return new WaitForSeconds( 1f );      
		waitTimeDisplay.transform.parent.gameObject.SetActive(false);
		// Clears the flag set by WaitForThreeSecs once the three-second count has finished.
		isWait = false;		
	}

	void ReSpawnPlayer()
	{
		PlayerPrefs.SetInt("DieCounter",1);
		rstBikePos.GameRestart();	
	}


	#region Walkin Methods
	public void EnableBoosterHud()
	{
		booster_Hud.SetActive( true );
		boosterOverlay.fillAmount=0;
		// Freezes the game while a booster is chosen; DisableBoosterHud sets time back to 1.
		Time.timeScale=0;
	}

	public void DisableBoosterHud()
	{
		booster_Hud.SetActive( false );
		payment_Hud.SetActive ( false );
		Time.timeScale = 1;
		// Shows only the icon of the chosen booster and keeps it as currentBooster for the
		// cooldown; with none chosen no icon shows and the cooldown has no button to lock.
		switch (selected_Booster)
		{
		case BoostersType.turbo:
			icon_Turbo.SetActive(true);
			icon_missile.SetActive(false);
			icon_Dust.SetActive(false);
			currentBooster=icon_Turbo;
			break;
		case BoostersType.missile:
			icon_missile.SetActive(true);
			icon_Turbo.SetActive(false);
			icon_Dust.SetActive(false);
			currentBooster=icon_missile;
			break;
		case BoostersType.dust:
			icon_Turbo.SetActive(false);
			icon_missile.SetActive(false);
			icon_Dust.SetActive(true);
			currentBooster=icon_Dust;
			break;
		case BoostersType.none:
			icon_Turbo.SetActive(false);
			icon_missile.SetActive(false);
			icon_Dust.SetActive(false);
			currentBooster=null;
			break;
		}
	}

	public void Close_BoosterHud( )
	{
		// Closing without paying throws the choice away, so no booster icon appears.
		selected_Booster = BoostersType.none;
		DisableBoosterHud( );
	}

	public void TurboBooster()
	{
		booster_Hud.SetActive( false);
		payment_Hud.SetActive ( true);
		// Booster prices are indexed from level 1, so level 1 reads element 0.
		boosterAmount = speedBoosterCost[ lvlMgr.currentLevel - 1 ];
		boosterCostLabel.text = boosterAmount.ToString();
		GameManagerScript.pInstance.myShopping = GameManagerScript.ShoppingType.GetBoosters;	
		selected_Booster = BoostersType.turbo;
		
	}

	public void MissileBooster()
	{
		booster_Hud.SetActive(false );
		payment_Hud.SetActive ( true);
		boosterAmount = missileCost[ lvlMgr.currentLevel - 1 ];
		boosterCostLabel.text = boosterAmount.ToString();
		GameManagerScript.pInstance.myShopping = GameManagerScript.ShoppingType.GetBoosters;		
		selected_Booster = BoostersType.missile;
		
	}

	public void DustBooster()
	{
		booster_Hud.SetActive(false );
		payment_Hud.SetActive ( true);
		// This reads the same price table as the missile booster.
		boosterAmount = missileCost[ lvlMgr.currentLevel - 1 ];
		boosterCostLabel.text = boosterAmount.ToString();
		GameManagerScript.pInstance.myShopping = GameManagerScript.ShoppingType.GetBoosters;		
		selected_Booster = BoostersType.dust;
		
	}

	public void PayByCoins( )
	{
		// Paying succeeds only with enough coins and then starts the race with the chosen booster;
		// otherwise the out-of-coins panel opens.
		if( scrMgr.coinOwned >= boosterAmount)
		{
			scrMgr.coinOwned -= boosterAmount;
			DisableBoosterHud( );
			return;
		}
		Debug.Log("Insufficient Funds!");
		payment_Hud.SetActive ( false );
		outOfCoins_HUD.SetActive(true);
	}

	public void ShowRW()
	{
		if(AdmobInterstitialManager.pInstance!= null)
		{
			AdmobInterstitialManager.pInstance.ShowRW(  );
		}
		Debug.Log("NEED TO CHECK REWARDED VIDEO");
		// Starts the race with the chosen booster once the rewarded video call returns.
		DisableBoosterHud( );
	}
	
	public bool ResetBoosters()
	{
		// Returns false when it starts a new cooldown and true when one is already running, so
		// callers can tell whether the booster may fire; the button stays locked until Update ends
		// the cooldown.
		if(!isBoosterEnable)
		{
			isBoosterEnable=true;
			boosterActivatedTime=Time.time;
			if (currentBooster!=null) 
			{
				currentBooster.GetComponent<UIButton>().enabled=false;
				currentBooster.GetComponent<UIButtonScale>().enabled=false;	
			}
			
			return false;
		}
		return true;
	}

	public void Review()
	{
		Rating_HUD.SetActive(false);
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			// Setting this key stops the rating prompt from appearing again in UpdateWinHUD.
			PlayerPrefs.SetString("Reviewd","true");
			Application.OpenURL("market://details?id=com.zenronex.hillclimbing");
			// Continues to the win panel whether or not the store page could open.
			Invoke("DelayedUpdateWinHUD",0.5f);
		}
		else
		{
			EtceteraAndroid.showToast("Active internet not found!!", true);
			Invoke("DelayedUpdateWinHUD",0.5f);
		}
	}
	
	public void CancelReview()
	{
		Rating_HUD.SetActive(false);
		DelayedUpdateWinHUD();
	}
	#endregion

	[System.Serializable]
	public struct levelInfo
	{
		public string 	worldName;
		public int		lvl;
	}
	/// <summary>
	/// Next-level data, read by the level index in ProcessNextLevel.
	/// </summary>
	public levelInfo[] levelData;

	Scorescreen ScorescreenRef;

	public int noofTimesFailed;
	public int coinsSpent;
	public CoinHandler coinHandlerRef;
	public FlipDetector flipdetectorRef;

	/// <summary>
	/// Hidden every time this script is enabled or disabled.
	/// </summary>
	public GameObject finishNow;

	public enum BoostersType
	{
		none = 0,
		turbo = 1,
		missile = 2,
		dust = 3
	}

	public int[] speedBoosterCost;
	public int[] missileCost;

	/// <summary>
	/// True while a booster cooldown runs, from ResetBoosters until Update finds
	/// boosterResetDuration has passed.
	/// </summary>
	public bool isBoosterEnable;


	private float boosterActivatedTime;
	public float boosterResetDuration;
	public Image boosterOverlay;

	public GameObject Rating_HUD;

	public BoostersType selected_Booster;
}
