/*
 * Shows a leaderboard panel. It builds a request from three pieces of state: the time span, the
 * audience filter and the board. It asks VMSocialApiManager for scores and turns the reply handled
 * in OnRankingsAvailable into one row per entry under rankingScroller. The tab handlers change one
 * piece of state and most end in EnableActiveBtn, which swaps button images and fetches again. The
 * Friends filter needs a Facebook login; without one, the login panel replaces the list, and
 * OnLoginRequested chains the Facebook login into the score service login. Escape first closes
 * that panel, then hides this panel and brings back the HUD that OnEnable hid.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System.Collections.Generic;
using UnityEngine.UI;

public class RankingScript : MonoBehaviour {
	
	/// <summary>
	/// Set both in Start and in OnEnable, because OnEnable runs before Start when the object is
	/// first activated.
	/// </summary>
	public static RankingScript pInstance=null;
	public GameObject Level_Unlock_HUD;
	public GameObject Level_End_HUD;

	public GameObject friendsBtnImage;
	public GameObject countryBtnImage;
	public GameObject globalBtnImage;
	public GameObject allBtnImage;

	public GameObject weeklyBtnImage;
	public GameObject monthlyBtnImage;
	public GameObject allTimeBtnImage;

	public GameObject timeBtnImage;
	public GameObject scoreBtnImage;
	
	public GameObject scrollerElement;

	public GameObject _LoadingHUD;
	public GameObject _Scroller;
	public GameObject rankingScroller;
	/// <summary>
	/// The HUD that OnEnable hid when this panel opened; BackButton shows it again. It is left
	/// unchanged if neither HUD was active.
	/// </summary>
	private GameObject Active_HUD;
	public GameObject _FBLogin;
	public GameObject _sideButtons;

	public long score = 10;   
	public long bestTime = 10;  
	protected int currentLocation=1;
	
	private List<GameObject> rankElements;
	private VMSocialApiUtils.ScoreType currentScoreType;
	private VMSocialApiUtils.ScoreFilter currentScoreFilter;
	/// <summary>
	/// The filter that AllBtnClick returns to when leaving Friends. It is only assigned non-Friends
	/// values: Country by the default coroutine, or the old filter in Friends_Btn_Click.
	/// </summary>
	private VMSocialApiUtils.ScoreFilter previousScoreFilter;
	private VMSocialApiUtils.ScoreBoard currentScoreBoard;


	//---------------------------------------------------------------------------------------
	//									BUILT IN METHODS
	//---------------------------------------------------------------------------------------
	void Start () {
		pInstance=this;
		// Turns on the images of the choices that are not the defaults set by the coroutine
		// (Country, Weekly, BestTime). As in EnableActiveBtn, the selected button's image is the
		// one left hidden.
		friendsBtnImage.SetActive (true);
		globalBtnImage.SetActive (true);
		monthlyBtnImage.SetActive (true);
		allTimeBtnImage.SetActive (true);
		scoreBtnImage.SetActive (true);
		StartCoroutine (SetScoreTypeAndFilterToDefault ());
	}
	
	
	/// <summary>
	/// GetKeyDown holds for the one frame Escape goes down, so a held key goes back only once.
	/// </summary>
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			BackButton ();
			// Also hides the loading overlay, which RequestScores turns on and only displayScores
			// turns off.
			_LoadingHUD.SetActive(false);
		}
	}
	
	void OnEnable()
	{
		// Hides whichever result HUD is showing and remembers it for BackButton. If both are
		// active, Level_End_HUD is remembered because it is checked last.
		if(Level_Unlock_HUD.activeSelf)
		{
			Level_Unlock_HUD.SetActive(false);
			Active_HUD=Level_Unlock_HUD;
		}
		if(Level_End_HUD.activeSelf)
		{
			Level_End_HUD.SetActive(false);
			Active_HUD=Level_End_HUD;
		}
		// Scores are fetched on each opening only while the login panel is not showing.
		if(!_FBLogin.activeSelf)
		{
			if(pInstance==null)
				pInstance=this;
			RequestScores();
			if(_Scroller.gameObject!=null)
				_Scroller.gameObject.SetActive(true);
		}
	}
	
	void OnDisable()
	{
		if(_Scroller.gameObject!=null)
			_Scroller.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Waits one second, then sets the default request and fetches. previousScoreFilter starts
	/// equal to the filter, so the All button returns to Country.
	/// </summary>
	private IEnumerator SetScoreTypeAndFilterToDefault()
	{
		yield return new WaitForSeconds(1);
		currentScoreType = VMSocialApiUtils.ScoreType.Weekly;
		currentScoreFilter = VMSocialApiUtils.ScoreFilter.Country;
		currentScoreBoard = VMSocialApiUtils.ScoreBoard.BestTime;
		previousScoreFilter=currentScoreFilter;
		RequestScores ();
	}

	
	//---------------------------------------------------------------------------------------
	//							SERVICE RESPONSE HANDLING
	//---------------------------------------------------------------------------------------
	private void OnLoginRequested()
	{
		// Takes three callbacks: success, failure and error. On success, the Facebook picture is
		// marked available and the Facebook token is passed to the score service login, whose
		// boolean result goes to SuccessCallback. Failure shows a toast; error only logs.
		HCBRFacebookManager.Instance.Login(() => {
			HCBRVMSocialApiData.Instance.OnFacebookPictureAvailable();
			VMSocialApiManager.Instance.LoginWithFacebook(HCBRFacebookManager.Instance.Token, SuccessCallback);
		},
		() => {
			FailedCallback();
		},
		() => {
			ErrorCallback();
		});
	}
	
	private void SuccessCallback(bool success)
	{
		// A false result changes nothing and leaves the login panel up.
		if(success)
		{
			_Scroller.SetActive (true);
			// Invoke finds the method by its name string, so renaming GetScore stops this fetch,
			// which runs two seconds later.
			Invoke ("GetScore",2);
			_FBLogin.SetActive (false);
			EnableSideButtons (true);
		}
		
	}

	void GetScore()
	{
		RequestScores ();
	}
	
	private void FailedCallback()
	{
		Debug.Log ("FB Login failed");
		EtceteraAndroid.showToast ("Login Failed!", true);
	}
	
	private void ErrorCallback()
	{
		Debug.Log ("FB Login Error");
	}
	
	private void RequestScores()
	{
		// Without the service instance, nothing is cleared or shown, and the old rows stay.
		if(VMSocialApiManager.Instance == null)
		{
			Debug.Log("services not loaded");
			return;
		}
		DeletePreviousScores ();
		_LoadingHUD.SetActive(true);
		VMSocialApiManager.Instance.StopAnyRequest();
		// Only the Country filter sends the GeoIP country code. Friends and Global both send the
		// all-countries code, and Friends is narrowed by the friendsOnly flag instead.
		string countriesCode = HttpVMSocialApiImplementation.ALL_COUNTRIES;
		if (currentScoreFilter == VMSocialApiUtils.ScoreFilter.Country) {
			countriesCode = HttpVMSocialApiImplementation.GEOIP_COUNTRY;
		}
		bool friendsOnly = currentScoreFilter == VMSocialApiUtils.ScoreFilter.Friends;
		long scoreForUserId =HCBRDataLoader.Instance.GetNumScoresOffgameRanks ()-1;
		currentLocation=LevelManager.pInstance.currentLevel;
		
		VMSocialApiManager.Instance.GetScoresForRankingPage(true, friendsOnly, currentScoreType, currentScoreBoard, scoreForUserId, currentLocation.ToString(), countriesCode);
	}
	
	public void OnRankingsAvailable(Dictionary<string, int> levels) 
	{
		List<VMSocialApiUtils.ScoreData> unsortedScores = null;
		if(VMSocialApiManager.Instance.LastRequestedScores != null)
		{
			// The reply is copied into a new list so that the in-place Sort below does not reorder
			// the manager's LastRequestedScores.
			unsortedScores = new List<VMSocialApiUtils.ScoreData>(VMSocialApiManager.Instance.LastRequestedScores);
			
			// Only Friends results are sorted here: higher first for BestScore, lower first for
			// BestTime. Example: friend scores 300 and 500 become 500, 300 on BestScore and 300,
			// 500 on BestTime. Other filters keep the order of the reply.
			if(currentScoreFilter == VMSocialApiUtils.ScoreFilter.Friends && currentScoreBoard== VMSocialApiUtils.ScoreBoard.BestScore )
			{
				unsortedScores.Sort((score1, score2) =>
				                    score2.Score.CompareTo(score1.Score));
			}
			else if(currentScoreFilter == VMSocialApiUtils.ScoreFilter.Friends && currentScoreBoard == VMSocialApiUtils.ScoreBoard.BestTime)
			{
				unsortedScores.Sort((score1, score2) =>
				                    score1.Score.CompareTo(score2.Score));
			}
		}
		
		
		// If LastRequestedScores is null, nothing is drawn and the loading overlay stays on.
		if(unsortedScores!=null)
			displayScores(unsortedScores);
		
		
	}
	
	public void displayScores(List<VMSocialApiUtils.ScoreData> scores)
	{
		// count is the 1-based position in the list. It is used as the rank for Friends, whose
		// order comes from the local sort rather than from the reply.
		int count = 0;
		DeletePreviousScores ();
		_LoadingHUD.SetActive(false);	
		foreach(VMSocialApiUtils.ScoreData score in scores)
		{
			count++;
			Debug.Log("ID "+ score.Name+ " Score "+score.Score+ "Country"+ score.Country);
			
			// Each row is parented to rankingScroller and its scale reset to 1. Fields are found
			// by child name, so the scrollerElement prefab must contain PlayerName, BestDistance,
			// PlayerRank/Rank_text and DP, plus PlayerCountry for the Global filter.
			GameObject Row_Element = Instantiate (scrollerElement,Vector3.zero, Quaternion.identity) as GameObject;
			Row_Element.transform.SetParent (rankingScroller.transform);
			Row_Element.transform.localScale=new Vector3(1,1,1);
			
			Text playerName = Row_Element.transform.FindChild ("PlayerName").GetComponent<Text> ();
			Text completionTime = Row_Element.transform.FindChild ("BestDistance").GetComponent<Text> ();
			Text playerRank = Row_Element.transform.FindChild ("PlayerRank").FindChild ("Rank_text").GetComponent<Text> ();
			
			playerName.text = score.Name;
			if(currentScoreFilter == VMSocialApiUtils.ScoreFilter.Friends)
				playerRank.text = count.ToString ();
			else
				playerRank.text = score.Rank.ToString ();
			if(currentScoreBoard == VMSocialApiUtils.ScoreBoard.BestTime)
			{
				// BestTime values are divided by 1000 before formatting. For example, 83500
				// becomes 83.5 and shows as 01:23:50.
				string time = FormatTime (score.Score/1000f);
				completionTime.text = time;
			}
			else if(currentScoreBoard == VMSocialApiUtils.ScoreBoard.BestScore)
			{
				completionTime.text = score.Score.ToString ();
			}
			
			// The signed-in player's row is recolored, given an Animator running the Ranking_row
			// controller loaded from Resources, and tagged (YOU).
			if(score.Id.Equals (VMSocialApiManager.Instance.UserLoginData.Id))
			{
				Row_Element.GetComponent<Image>().color = new Color32(3, 63, 22, 255);
				Row_Element.AddComponent<Animator>().enabled = true;
				Row_Element.GetComponent<Animator>().runtimeAnimatorController = Resources.Load ("Ranking_row") as RuntimeAnimatorController;
				playerName.text = score.Name+"  (YOU)";
			}
			
			if(currentScoreFilter == VMSocialApiUtils.ScoreFilter.Global)
			{
				Text playerCountry = Row_Element.transform.FindChild ("PlayerCountry").GetComponent<Text> ();
				playerCountry.text = score.Country;
			}
			// The player's own picture is the stored profile image, used only while Facebook
			// reports a login. Other Facebook players' pictures are fetched by login id and used
			// only when the sprite exists and neither side of its texture is 8. Otherwise the
			// prefab's picture stays.
			if(score.Id == VMSocialApiManager.Instance.UserLoginData.Id && HCBRFacebookManager.Instance.IsLoggedIn)
			{
				Row_Element.transform.FindChild ("DP").GetComponent<Image> ().sprite = HCBRVMSocialApiData.Instance.GetPicture ();
			}
			else if(score.LoginType == VMSocialApiUtils.LoginType.Facebook)
			{
				Sprite sprite = HCBRFacebookManager.Instance.GetUsersPicture(score.LoginTypeId);
				if(sprite!=null && sprite.texture.width != 8 && sprite.texture.height != 8)
					Row_Element.transform.FindChild("DP").GetComponent<Image>().sprite = sprite;
			}
			
		}
	}

	/// <summary>
	/// Output is minutes:seconds:hundredths.
	/// Exactly 0 shows as dashes instead of 00:00:00.
	/// </summary>
	public string FormatTime(float totalTime) 
	{
		string time = string.Empty;
		// The (int) cast applies before / and %, so the time is cut to whole seconds first.
		// Example: 83.5 gives 1 minute, 23 seconds and (int)8350 % 100 = 50 hundredths. Minutes
		// have no cap, so 6000 prints 100:00:00.
		int minutes = (int)totalTime / 60;
		int seconds = (int)totalTime % 60;
		int hundredths = (int)(totalTime * 100) % 100;
		if(totalTime==0)
		{
			time="-- : -- : --";
		}
		else
		{
			time = string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds,hundredths);
		}
		
		return time;
	}

	private void DeletePreviousScores()
	{
		// Children named GameObject are kept and every other child is destroyed. Destroy takes
		// effect at the end of the frame, so old rows still count as children until then.
		if(rankingScroller.transform.childCount>0)
		{
			foreach (Transform child in rankingScroller.transform) 
			{
				if(child.transform.name != "GameObject")
					Destroy(child.gameObject);
			}
		}
	}

	//---------------------------------------------------------------------------------------
	//								BUTTON INPUT METHODS
	//---------------------------------------------------------------------------------------
	private void Friends_Btn_Click()
	{
		// Without a Facebook login, the list is swapped for the login panel. The filter still
		// switches, and EnableActiveBtn still sends a request.
		if(!Facebook.Unity.FB.IsLoggedIn)
		{
			_FBLogin.SetActive(true);
			_Scroller.SetActive (false);
			EnableSideButtons(false);
		}
		// The filter is saved only when leaving a non-Friends filter, so clicking Friends twice
		// keeps the earlier Country or Global choice for AllBtnClick.
		if(currentScoreFilter!= VMSocialApiUtils.ScoreFilter.Friends)
		previousScoreFilter = currentScoreFilter;
		currentScoreFilter = VMSocialApiUtils.ScoreFilter.Friends;
		allBtnImage.SetActive (true);
		EnableActiveBtn (friendsBtnImage, countryBtnImage,globalBtnImage);
	}

	private void AllBtnClick()
	{
		// Restores the filter saved by Friends_Btn_Click, hides the All button and the login
		// panel, and selects the matching tab image.
		currentScoreFilter=previousScoreFilter;
		_FBLogin.SetActive(false);
		EnableSideButtons(true);
		_Scroller.SetActive (true);
		allBtnImage.SetActive (false);
		if(currentScoreFilter == VMSocialApiUtils.ScoreFilter.Country)
		{
			EnableActiveBtn (countryBtnImage, friendsBtnImage, globalBtnImage);
		}
		if(currentScoreFilter == VMSocialApiUtils.ScoreFilter.Global)
		{
			EnableActiveBtn (globalBtnImage, friendsBtnImage, countryBtnImage);
		}
		RequestScores ();
	}

	private void Country_Btn_Click()
	{
		// Ignored while the Friends filter is active; All must be used to leave Friends first.
		// Global_Btn_Click follows the same rule.
		if(currentScoreFilter!= VMSocialApiUtils.ScoreFilter.Friends)
		{
			_FBLogin.SetActive(false);
			EnableSideButtons(true);
			_Scroller.SetActive (true);
			currentScoreFilter = VMSocialApiUtils.ScoreFilter.Country;
			EnableActiveBtn (countryBtnImage, friendsBtnImage,globalBtnImage);
		}
	}
	
	private void Global_Btn_Click()
	{
		if(currentScoreFilter!= VMSocialApiUtils.ScoreFilter.Friends)
		{
			_FBLogin.SetActive(false);
			EnableSideButtons(true);
			_Scroller.SetActive (true);
			currentScoreFilter = VMSocialApiUtils.ScoreFilter.Global;
			EnableActiveBtn (globalBtnImage, friendsBtnImage,countryBtnImage);
		}
	}

	private void Weekly_Btn_Click()
	{
		currentScoreType = VMSocialApiUtils.ScoreType.Weekly;
		EnableActiveBtn (weeklyBtnImage, monthlyBtnImage,allTimeBtnImage);
	}
	private void Monthly_Btn_Click()
	{
		currentScoreType = VMSocialApiUtils.ScoreType.Monthly;
		EnableActiveBtn (monthlyBtnImage, weeklyBtnImage,allTimeBtnImage);
	}
	private void Alltime_Btn_Click()
	{
		// The All Time button requests ScoreType.Latest.
		currentScoreType = VMSocialApiUtils.ScoreType.Latest;
		EnableActiveBtn (allTimeBtnImage, monthlyBtnImage,weeklyBtnImage);
	}

	private void BestTime_Btn_Click()
	{
		currentScoreBoard = VMSocialApiUtils.ScoreBoard.BestTime;
		// There are only two board buttons, so the other image is passed for both parameters.
		EnableActiveBtn (timeBtnImage, scoreBtnImage,scoreBtnImage);
	}
	private void Scores_Btn_Click()
	{
		currentScoreBoard = VMSocialApiUtils.ScoreBoard.BestScore;
		EnableActiveBtn (scoreBtnImage, timeBtnImage,timeBtnImage);
	}


	/// <summary>
	/// Hides the chosen button's image and shows the other two, so a visible image marks an
	/// unselected button. Each call also fetches with the state its caller has just set.
	/// </summary>
	void EnableActiveBtn(GameObject enabled, GameObject disable1, GameObject disable2)
	{
		enabled.SetActive (false);
		disable1.SetActive (true);
		disable2.SetActive (true);
		
		RequestScores ();
	}
	
	void EnableSideButtons(bool isEnable)
	{
		_sideButtons.SetActive (isEnable);
	}
	
	/// <summary>
	/// The first back press closes the login panel and brings back the list. The next press hides
	/// this panel and shows the HUD saved by OnEnable.
	/// </summary>
	private void BackButton()
	{
		if(_FBLogin.activeSelf)
		{
			_Scroller.SetActive(true);
			_sideButtons.SetActive(true);
			_FBLogin.SetActive(false);
		}
		else
		{
			if(Active_HUD!=null)
				Active_HUD.gameObject.SetActive(true);
			gameObject.SetActive(false);
		}
	}
}
