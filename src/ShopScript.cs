/*
 * Runs the shop panel. It switches between a purchase tab and an earn tab and keeps coinLabel in
 * step with scrMgr.coinOwned. Purchase handlers pass a product id to Purchaser. Earn handlers
 * grant coins for a Facebook app invite, a page like and a store review. The like and review
 * rewards are granted once each, recorded in the PlayerPrefs keys FB and GPR. Invites are limited
 * by a LaunchDate timestamp to one attempt per 23 hours. Closing the panel resets it to the
 * purchase tab, and GameManagerScript's shopping type decides which screen comes back.
 */
using UnityEngine;
using Prime31;
using Facebook.Unity;
using System;
using CompleteProject;
public class ShopScript : MonoBehaviour {

	public GameObject Menu_HUD;
	public GameObject Level_HUD;
	public GameObject ShopTab;
	public GameObject EarnTab;
	public GameObject OutOfCoins_HUD;
	public GameObject GamePlay_HUD;
	public GameObject LevelFail_HUD;
	public GameObject reviewRow;
	public ScoreKeeper scrMgr;
	public UILabel coinLabel;
	public UILabel likeLabel;

	public GameObject shopBtnImage;
	public GameObject earnBtnImage;
	public UILabel[] priceLabel;
	public UILabel coinLabelLevelHUD;

	public string DirectRequestTitle = string.Empty;
	public string DirectRequestMessage = "Herp";
	private string DirectRequestTo = string.Empty;
	private Color inactiveColor;
	void Start () 
	{
		earnBtnImage.SetActive(true);
		// Any positive FB value means the like reward was already given; LikefacebookPage writes
		// 5.
		if(PlayerPrefs.GetInt("FB",0)>0)
		{
			likeLabel.text="LIKED";
		}
	}

	void OnDisable()
	{
		// Disabling the shop, including from BackButton or Escape, resets it to the Shop tab for
		// the next opening.
		Shop_Btn_Click ();
	}
	
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// In the level view, Escape only closes the shop. Outside gameplay it also reopens the
			// menu. During gameplay it does nothing.
			if(Level_HUD.activeSelf)
			{
				gameObject.SetActive(false);
			}
			else if(!GamePlay_HUD.activeSelf)
			{
				gameObject.SetActive(false);
				Menu_HUD.SetActive(true);
			}
			
		}
	}
	void OnEnable()
	{
		coinLabel.text = scrMgr.coinOwned.ToString ();
	}

	private void Earn_Btn_Click()
	{
		shopBtnImage.SetActive (true);
		earnBtnImage.SetActive (false);

		ShopTab.SetActive (false);
		EarnTab.SetActive (true);
	}
	
	private void Shop_Btn_Click()
	{
		// The selected tab's button image is hidden and the other one shown.
		shopBtnImage.SetActive (false);
		earnBtnImage.SetActive (true);
		
		EarnTab.SetActive (false);
		ShopTab.SetActive (true);
	}

	//-----------In App Purchase-------------
	void OnPurchaseProduct_A()
	{
		Debug.Log ("OnPurchaseProduct_A");
		// Product ids are passed as they are to Purchaser.BuyConsumable. The label shows coinOwned
		// as it stands right after the call.
		Purchaser.pInstance.BuyConsumable ("tinycoinspack");
		coinLabel.text = scrMgr.coinOwned.ToString ();
	}
	void OnPurchaseProduct_B()
	{
		Debug.Log ("OnPurchaseProduct_B");
		Purchaser.pInstance.BuyConsumable ("smallcoinspack");
		coinLabel.text = scrMgr.coinOwned.ToString ();
	}
	void OnPurchaseProduct_C()
	{
		Debug.Log ("OnPurchaseProduct_C");
		Purchaser.pInstance.BuyConsumable ("normalcoinspack");
		coinLabel.text = scrMgr.coinOwned.ToString ();
	}
	void OnPurchaseProduct_D()
	{
		Debug.Log ("OnPurchaseProduct_D");
		Purchaser.pInstance.BuyConsumable ("largecoinspack");
		coinLabel.text = scrMgr.coinOwned.ToString ();
	}
	void OnPurchaseProduct_E()
	{
		Debug.Log ("OnPurchaseProduct_E");
		Purchaser.pInstance.BuyConsumable ("extralargepack");
		coinLabel.text = scrMgr.coinOwned.ToString ();
	}
	void OnPurchaseProduct_F()
	{
		Debug.Log ("OnPurchaseProduct_F");
	}

	void OnFbLogin()
	{
		string date = PlayerPrefs.GetString ("LaunchDate", string.Empty);
		// On first use, the time is recorded and the invite is tried at once.
		if(date==string.Empty)
		{
			date = DateTime.Now.ToString();
			PlayerPrefs.SetString ("LaunchDate", date);
			TryInvite ();
		}
		else
		{
			DateTime date1, date2;
			date1 = new DateTime();
			// A stored date that fails to parse leaves date1 at DateTime.MinValue, so the gap is
			// huge and the invite is allowed.
			DateTime.TryParse(date, out date1);
			date2 = DateTime.Now;
			long difference = (long)(date2 - date1).TotalHours; 
			MonoBehaviour.print("Hours since first launch:" + difference);
			
			NGUIDebug.Log(difference.ToString() + "Hours");
			
			// TotalHours is truncated, so 22.9 hours gives 22 and shows the toast; 23 hours or
			// more allows another invite.
			if(difference >= 23)
			{
				TryInvite(); 
			}
			else
			{
				EtceteraAndroid.showToast("Try Again Tomorrow!",true);
			}
		}
	}
	void TryInvite()
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			// LaunchDate is reset to now on both paths before the invite finishes, so the wait
			// restarts even if the invite is cancelled. Without a login, Invitefriends runs as the
			// login callback.
			if(Facebook.Unity.FB.IsLoggedIn)
			{
				Invitefriends();
				string updatedate = DateTime.Now.ToString();
				PlayerPrefs.SetString ("LaunchDate", updatedate);
			}
			else
			{
				string updatedate = DateTime.Now.ToString();
				PlayerPrefs.SetString ("LaunchDate", updatedate);
				FaceBookAPI.fbmanager.OnFBLogin (Invitefriends);
				
			}
		}
		else
		{
			EtceteraAndroid.showToast("Active internet not found!",true);
		}
	}

	void Invitefriends()
	{
		FB.Mobile.AppInvite(new Uri("https://fb.me/YOUR_APP_LINK_ID"),new Uri("http://www.game-studio.example/iphone/products/hillclimber.png"), Callback);
	}
	
	/// <summary>
	/// The 100 coins are added only for an invite that was sent.
	/// </summary>
	void Callback(IAppInviteResult result)
	{
		if (result.Cancelled || !string.IsNullOrEmpty(result.Error)) return;
		scrMgr.coinOwned+=GameConstants.inviteReward_FB;
		coinLabel.text = scrMgr.coinOwned.ToString ();
	}

	void LikefacebookPage()
	{
		// Once FB holds a positive value, the reward is not given again.
		if(PlayerPrefs.GetInt("FB",0)>0)
			{
			return;
			}
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			// Coins are granted as soon as the page is opened. The level HUD label is updated only
			// while it is active.
			Application.OpenURL ("https://www.facebook.com/YOUR_PAGE_ID/");
				scrMgr.coinOwned+=GameConstants.likeReward_FB;
				coinLabel.text = scrMgr.coinOwned.ToString ();
			if(coinLabelLevelHUD.isActiveAndEnabled)
				coinLabelLevelHUD.text=coinLabel.text;
			likeLabel.text="LIKED";
			PlayerPrefs.SetInt("FB",5);
		}
		else
		{
			EtceteraAndroid.showToast("Active internet not found!!",true);
		}
	}
	void GooglePlayReview()
	{
		// Follows the same once-only pattern as LikefacebookPage, keyed on GPR.
		if(PlayerPrefs.GetInt("GPR",0)>0)
		{
			return;
		}
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			Application.OpenURL("market://details?id=com.example.hillclimbing");
				scrMgr.coinOwned+=GameConstants.googlePlayReviw;
				coinLabel.text = scrMgr.coinOwned.ToString ();
			if(coinLabelLevelHUD.isActiveAndEnabled)
				coinLabelLevelHUD.text=coinLabel.text;
			PlayerPrefs.SetInt("GPR",5);
		}
		else
		{
			EtceteraAndroid.showToast("Active internet not found!!",true);
		}
	}

	void BackButton()
	{
		// SetActive(false) runs OnDisable's tab reset at once, and the checks below still run
		// afterward.
		gameObject.SetActive(false);
		if(!Level_HUD.activeSelf)
		{
			// The menu comes back only when the shop was opened for ClearLevel or InMenu and the
			// level view is not showing. GetLife and GetBoosters close the matching HUD on
			// GameOverScript instead.
			if(GameManagerScript.pInstance.myShopping==GameManagerScript.ShoppingType.ClearLevel || 
			   GameManagerScript.pInstance.myShopping==GameManagerScript.ShoppingType.InMenu)
			{
			Menu_HUD.SetActive (true);
			}
		}
		if(GameManagerScript.pInstance.myShopping==GameManagerScript.ShoppingType.GetLife)
		{
			GameOverScript.pInstance.Close_ShopHud();
		}
		else if(GameManagerScript.pInstance.myShopping==GameManagerScript.ShoppingType.GetBoosters)
		{
			GameOverScript.pInstance.Close_BoosterHud();
		}
	}
}
