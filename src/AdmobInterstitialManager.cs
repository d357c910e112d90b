/*
 * Loads and shows a full-screen interstitial ad and a rewarded video ad through the Google Mobile
 * Ads plugin, and stays alive across scene loads with a static instance for access. Start loads
 * both ads and subscribes the rewarded video handlers. ShowAdInterstitial decides on each call
 * whether to show the interstitial, and saves a callback to run once the ad closes. The close
 * handler only sets a flag, and Update invokes the saved callback on a later frame. A finished
 * rewarded video is reported through the RewardVideoSuccess event.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using System;

public class AdmobInterstitialManager : MonoBehaviour
{
	public string _AndroidID; 
	public string _AndroidVideoID; 
	public string _iOSVideoID; 
	public string _iOSID; 
	/// <summary>
	/// Shows the interstitial on every Nth call to ShowAdInterstitial. It is used as a modulus, so
	/// it must not be zero.
	/// </summary>
	public int _AdShowClicks = 1;
	int showCounter ;
	int counter;
	/// <summary>
	/// Starts with an empty delegate so it can be raised without a null check when nobody has
	/// subscribed.
	/// </summary>
	public event EventHandler<EventArgs> RewardVideoSuccess = delegate {
	};
	// Use this for initialization
	void Start ()
	{
		Debug.Log ("Admob Script Start") ;	
		// Starting at 1 with _AdShowClicks of 3, the first two calls skip the ad (1 % 3, 2 % 3)
		// and the third shows it (3 % 3 == 0).
		showCounter = 1;	
		pInstance = this;
		DontDestroyOnLoad(this);
		InterstitialReload();
		// RewardReload assigns rewardBasedVideo, so it must run before the handler subscriptions
		// below.
		RewardReload();

		// Called when an ad request has successfully loaded.
		this.rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
		// Called when an ad request failed to load.
		this.rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		// Called when an ad is shown.
		this.rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
		// Called when the ad starts to play.
		this.rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
		// Called when the user should be rewarded for watching a video.
		this.rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		// Called when the ad is closed.
		this.rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
		// Called when the ad click caused the user to leave the application.
		this.rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
	}
	
	public static string OutputMessage {
		set { outputMessage = value; }
	}
	
	private static string outputMessage = string.Empty;

	
	private InterstitialAd interstitial;
	private InterstitialAd videoInterstitial;
	
	/// <summary>
	/// Destroys any existing interstitial and requests a new one. This runs at start and again
	/// after every close or failed load.
	/// </summary>
	private void InterstitialReload(){
		if (interstitial != null) {
			interstitial.Destroy();
			interstitial = null;

		}
		if (videoInterstitial != null) {
			videoInterstitial.Destroy();
			videoInterstitial = null;
			
		}


		Debug.Log ("admob interstitial Reload...");
		// The Android unit ID is used on every platform.
		interstitial = new InterstitialAd(_AndroidID);
		
		// Create an empty ad request.
		AdRequest request 
				= new AdRequest.Builder().AddTestDevice ("6ABC93EDBD1644B58D11C07EF4DDD3A1")
				.AddKeyword("game")
				.Build();


		
		// Register for ad events.
		interstitial.OnAdClosed += HandleAdClosed;
		interstitial.OnAdLoaded += HandleAdLoaded;
		interstitial.OnAdFailedToLoad += HandleAdFailed;
		interstitial.SetInAppPurchaseHandler(new GoogleMobileAdsHandler());
		
		interstitial.LoadAd(request);
	}
	
	
	public void HandleAdClosing(object sender, EventArgs e)
	{
		
	}
	
	public void HandleAdFailed(object sender, EventArgs e)
	{
		InterstitialReload();
	}
	
	
	public void HandleVideoAdFailed(object sender, EventArgs e)
	{
		InterstitialReload();
	}
	
	public void HandleAdOpened(object sender, EventArgs e)
	{
		Debug.Log("##### admob interstitial Opened");
	}
	
	public void HandleAdLoaded(object sender, EventArgs e)
	{
		Debug.Log("##### admob interstitial loaded");
	}
	
	public void HandleAdClosed(object sender, EventArgs e)
	{
		// Only flags the close. Update runs the saved callback on a later frame.
		runAdClosedAction = true;
		InterstitialReload();
	}
	
	
	private MonoBehaviour gameObj;
	private string funcNameToCall;
	public static AdmobInterstitialManager pInstance;
	
	/// <summary>
	/// Returns true only when the interstitial is shown, and then the callback waits for the ad to
	/// close. Otherwise the callback is invoked at once and false is returned.
	/// </summary>
	public bool ShowAdInterstitial(MonoBehaviour obj, string funcName)
	{
		if (showCounter % _AdShowClicks == 0) {
			if (interstitial.IsLoaded()) {
				gameObj = obj;
				funcNameToCall = funcName;
				Debug.Log ("AdMob showing ...");
				interstitial.Show();
				showCounter ++;
				return true;		
		
			} else {
				// The counter is not advanced here, so the next call tries to show the ad again.
				Debug.Log ("AdMob not shown as not loaded yet");
				obj.Invoke(funcName, 0);
				return false;
			}
		} else {
			showCounter ++;
			obj.Invoke(funcName, 0);
			return false;
		}	
	}
	bool runAdClosedAction = false;

	/// <summary>
	/// Runs the saved callback once per close and then clears it. A later close with no new
	/// ShowAdInterstitial call invokes nothing.
	/// </summary>
	void Update(){
		if (runAdClosedAction) {
			if (gameObj != null) {{
					gameObj.Invoke(funcNameToCall, 0);
				}
			}
			gameObj = null;
			runAdClosedAction = false;
		}
	}

	RewardBasedVideoAd rewardBasedVideo;
	int rewardReloadCount ;

	private void RewardReload(){
		// Reuses the plugin's shared rewarded video instance and always loads the Android video
		// unit ID.
		this.rewardBasedVideo = RewardBasedVideoAd.Instance;

		Debug.Log ("admob Rewarded Reload...");
		rewardBasedVideo.LoadAd(this.CreateAdRequest(),_AndroidVideoID);

	}



	private AdRequest CreateAdRequest()
	{
		return new AdRequest.Builder()
			.AddTestDevice("SIMULATOR")
			.AddTestDevice("6ABC93EDBD1644B58D11C07EF4DDD3A1")
				.AddKeyword("game")
				.Build();
	}

	/////// REWARD VIDEO STUFF

	public bool RWAvailable(){
		return rewardBasedVideo.IsLoaded();
	}
	
	
	public void ShowRW(){
		
		if ( RWAvailable() ) {
			Debug.Log("SHOW RW");
            this.rewardBasedVideo.Show() ;			
		}else{
            // Nothing is loaded, so this shows an Android toast and starts a fresh load with the
            // retry count reset.
            Prime31.EtceteraAndroid.showToast( "No video available now. Please try later !!" ,true);
			rewardReloadCount = 0;
			RewardReload();
		}
	}
	
	
	
	
	/// ADMOB VIDEO

	
	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
		Debug.Log("HandleRewardBasedVideoLoaded event received");
	}
	
	
	
	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		// Allows up to five reloads in a row after failures. The count is reset on close and in
		// ShowRW.
		if (rewardReloadCount < 5) {
			rewardReloadCount ++;
			RewardReload();

		} 
		Debug.Log("HandleRewardBasedVideoFailedToLoad event received with message: "+ args.Message);
	}
	
	
	
	public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
		Debug.Log("HandleRewardBasedVideoOpened event received");
	}
	
	
	
	public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
	{
		Debug.Log("HandleRewardBasedVideoStarted event received");
	}
	
	
	
	public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
	{
			// Loads the next video as soon as one closes, with the retry count reset.
			rewardReloadCount = 0;
			RewardReload();

		Debug.Log("HandleRewardBasedVideoClosed event received");
		
	}
	
	public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
	{
		// Raised with a null sender and null arguments, so subscribers receive no reward amount.
		RewardVideoSuccess(null, null);
		Debug.Log("HandleRewardBasedVideoRewarded event received  ");

	}
	
	
	
	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
		Debug.Log("HandleRewardBasedVideoLeftApplication event received");
	}

	/// ADMOB END 

	/// UNITY ADS 
	///// HANDLE SHOW RESULTS FOR BOTH
	private void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
	{
		Debug.Log ("HandleShowResult");
		// Only a Finished result raises RewardVideoSuccess. Skipped and Failed are only logged.
		switch (result)
		{
		case UnityEngine.Advertisements.ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			RewardVideoSuccess(null, null);
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			Debug.Log ("The ad failed to be shown.");
			break;
		}
	}


}
