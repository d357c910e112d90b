/*
 * Runs the main menu scene: each menu button hides Main_Menu and shows one panel. OnEnable reads
 * PlayerPrefs flags written before a scene reload to decide what to reopen: a restarted level, the
 * world level list, the shop or the next level. Each flag is overwritten with a single space once
 * handled, so the next enable does not repeat it. A restart goes through CallForRestarting, then
 * RestartLevel, then a scene reload, then OnEnable, then the Restart coroutine. Backgrounding the
 * app and granting rewarded-ad coins are also handled here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class BikeExtremeScript : MonoBehaviour
{
	public GameObject Main_Menu,Level_Menu,Options_HUD,HighScore_HUD,Google_Service,Bg,GamePlayHUD,PauseButtonObj,WorldLevelHUD,PauseHUD;
	public GameObject MultiplayerExitHUD;
	public GameManagerScript GameManagerScriptRef;
	public AudioSource _AudioSource;
	public GameObject LevelComplete_HUD,WorldComplete_HUD,Shop_HUD,FreeCoins_HUD;
	public UILabel messageLabel;
	private CarController2D playerCarRef;
	public static bool onShopButtonPress;
	/// <summary>
	/// Coins added per successful rewarded ad; for example, 250 owned becomes 350.
	/// </summary>
	public int rewardCoins=100;
	/// <summary>
	/// Set in Start, so it stays null during any OnEnable or Awake that runs before this object's
	/// Start.
	/// </summary>
	private static BikeExtremeScript mInstance;
	public static BikeExtremeScript pInstance
	{
		get
		{
			return mInstance;
		}
	}

	// Use this for initialization
	void Start ()
	{
		mInstance = this;
		playerCarRef = GameObject.FindGameObjectWithTag("Player").GetComponent<CarController2D>();
	}

	void OnEnable(){
		// Unity calls OnEnable before Start, so mInstance and playerCarRef are not yet set here.
		// Only the first matching branch runs; any other flag stays set until a later enable.
		if(PlayerPrefs.GetString("Restart").Equals("Restart_Level"))
		{
			Main_Menu.SetActive(false);
			GamePlayHUD.SetActive(true);
			Bg.SetActive(false);
			// Overwritten rather than deleted, so the Equals check above fails on the next load.
			PlayerPrefs.SetString("Restart", " ");
			if(Analytics.pInstance!=null && PlayerPrefs.HasKey("_levelUnlock")){
				Analytics.pInstance.LogEvent("InGame ", "Restart ", "Level "+PlayerPrefs.GetInt("_levelUnlock").ToString(), 5);
			}
			// Defers GameStart until the end of the current frame instead of calling it inside
			// OnEnable.
			StartCoroutine(Restart());
		}
		else if(PlayerPrefs.GetString("ReloadWorldLevel").Equals("ReloadWorldLevel"))
		{
			Main_Menu.SetActive(false);
			WorldLevelHUD.SetActive(true);
			PlayerPrefs.SetString("ReloadWorldLevel", " ");
			
			// Only messages ending in "Unlocked" are shown, and ClearText blanks them after 5
			// seconds.
			if(PlayerPrefs.GetString("DispMessage").EndsWith("Unlocked")){
				messageLabel.text= PlayerPrefs.GetString("DispMessage");
				Invoke("ClearText",5f);
				PlayerPrefs.SetString("DispMessage", " ");
			}
		}
		else if(PlayerPrefs.GetString("ReloadWorldLevel").Equals("ShopScreen"))
		{
			Main_Menu.SetActive(false);
			Shop_HUD.SetActive(true);
			PlayerPrefs.SetString("ReloadWorldLevel", " ");

			
		}
		else if(PlayerPrefs.GetString("NextLevel").Equals("NextLevel"))
		{
			Main_Menu.SetActive(false);
			WorldLevelHUD.SetActive(true);
			// Rebuilds the next level's key from the saved id, level and world. isNextBtn marks
			// the request as coming from the next button.
			LevelManager.KeyPair keyPairNext=new LevelManager.KeyPair();
			keyPairNext.levelID=PlayerPrefs.GetInt("_levelUnlockId");
			keyPairNext.level=PlayerPrefs.GetInt("_levelUnlock");
			keyPairNext.world =PlayerPrefs.GetString("worldName");
			keyPairNext.isNextBtn=true;
			
			// DontRequireReceiver keeps this silent if Level_Menu has no StartLevel handler.
			Level_Menu.SendMessage( "StartLevel", keyPairNext, SendMessageOptions.DontRequireReceiver );
			PlayerPrefs.SetString("NextLevel", " ");
		}
	}

	IEnumerator Restart()
	{
		yield return new WaitForEndOfFrame();
		GameManagerScriptRef.GameStart();
	}

	// Update is called once per frame
	void Update ()
	{
	}

	void Play_Menu_Click()
	{
		RetainedUserPicksScript.Instance.multiplayerGame=false;
		Main_Menu.SetActive(false);
		Level_Menu.SetActive(true);
	}

	void Option_Menu_Click()
	{
		Main_Menu.SetActive(false);
		Options_HUD.SetActive(true);
	}

	void HighScore_Menu_Click()
	{
		Main_Menu.SetActive(false);
		HighScore_HUD.SetActive(true);
	}

	void Shop_Menu_Click()
	{
		// The shop mode and the static flag are set before the panel is shown.
		GameManagerScript.pInstance.myShopping=GameManagerScript.ShoppingType.InMenu;
		onShopButtonPress=true;
		Main_Menu.SetActive(false);
		Shop_HUD.SetActive(true);
	}

	void Google_Service_Click()
	{
		Main_Menu.SetActive(false);
		Google_Service.SetActive(true);
	}

	void MenuButtonOnLeveCompleteHUD()
	{
		// Time.timeScale is global and carries over to the reloaded scene, so it is reset to 1
		// first.
		Time.timeScale=1;
		
		Application.LoadLevel("scene 2D_2");
	}


	public void CallForRestarting()
	{
		// Acts as a toggle: a second call within two seconds cancels the pending restart instead
		// of scheduling another.
		if(IsInvoking("RestartLevel"))
		{
			CancelInvoke("RestartLevel");
			NGUIDebug.Log("cancel");
		}
		else
		{
			Invoke("RestartLevel", 2);
			NGUIDebug.Log("restart");
		}
	}


	void Moreapp_Button()
	{
		// With no network, a toast is shown instead of opening the store page.
		if(Application.internetReachability!=NetworkReachability.NotReachable)
		{
			Application.OpenURL("market://search?q=pub:ZenroNex");
		}
		else
		{
			EtceteraAndroid.showToast("Active internet not found!", true);
		}
	}
	
	void RateThisApp_Button()
	{
		if(Application.internetReachability!=NetworkReachability.NotReachable)
		{
			Application.OpenURL("market://details?id=com.zenronex.hillclimbing");
		}
		else
		{
			EtceteraAndroid.showToast("Active internet not found!", true);
		}
	}




	void RestartLevel()
	{
		// Read back by OnEnable after the reload to restart gameplay straight away.
		PlayerPrefs.SetString("Restart", "Restart_Level");
		Application.LoadLevel(Application.loadedLevel);
	}

	void OnApplicationPause (bool pauseStatus)
	{
			// When backgrounded during gameplay, a multiplayer match is exited. Otherwise the
			// pause HUD opens, but only while the player is neither dead nor finished, the pause
			// button is visible and the pause HUD is not already open.
			if(pauseStatus==true)
			{
				if(RetainedUserPicksScript.Instance.multiplayerGame && GamePlayHUD.activeSelf==true){
					GamePlayScript.pInstance.ExitMultiplayerGame();
					return;
				}
					
				if(GamePlayHUD.activeSelf==true && playerCarRef.playerState!=CarController2D.PlayerStates.Die && playerCarRef.playerState!=CarController2D.PlayerStates.LevelFinish  
					&& PauseButtonObj.activeSelf==true && PauseHUD.activeSelf==false){
						GamePlayScript.pInstance.PauseHUDActive();
				}
				
			}
			else
			{
			}
	}
	void ClearText(){
		messageLabel.text=" ";
	}
	void FreeCoins_Menu_Click(){
		Main_Menu.SetActive(false);
		FreeCoins_HUD.SetActive(true);
	}
	void Get_Free_Coins()
	{
		if(AdmobInterstitialManager.pInstance!=null){
			AdmobInterstitialManager.pInstance.ShowRW();
		}
	}
	
	/// <summary>
	/// Has an EventHandler signature. It adds rewardCoins to the ScoreKeeper found by object name,
	/// then returns to the main menu.
	/// </summary>
	public void Get_Free_Coins_Success(object sender, System.EventArgs e){
		EtceteraAndroid.showToast("Added free coins +"+rewardCoins.ToString(), true);
		
		ScoreKeeper playerScore=GameObject.Find("ScoreKeeper").GetComponent<ScoreKeeper>();
		playerScore.coinOwned+=rewardCoins;
		Close_Freecoins();
	}


	void Close_Freecoins(){
		Main_Menu.SetActive(true);
		FreeCoins_HUD.SetActive(false);
	}
}
