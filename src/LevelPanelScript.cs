/*
 * Level detail panel. On enable it shows the localised level name, the best lap time and the best
 * star count from the score keeper, and it restores the default star look on disable. A
 * connectivity check requests the top scores and slides in either the leaderboard or a no-service
 * panel. Close slides these panels out and hides this panel 0.3 seconds later.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;

public class LevelPanelScript : MonoBehaviour {
    
    public LevelManager lvlMgr;
    public ScoreKeeper scrMgr;
    public UILabel lvlName;
    public UILabel bestLap;
    public UILabel coins;
    public LeaderBoard instance;
    
    public GameObject leader;
    public GameObject leaderNoService;

    public bool activeInternet;
    public UISprite[] stars;
    float starCount;
    public Vector3 localScale;
    public string starSpriteName;



	void Start () {
	
    }
	
	void Update () {
	
	}
    
    void OnEnable(){
        lvlName.text = Selected_locale.pInstance.thisLanguageManager.GetTextValue("LEVEL") + " " + lvlMgr.currentLevel;
        bestLap.text = FormatTime(scrMgr.GetBestLap(lvlMgr.currentLevel));
        SetStar();
    }
    
    void OnDisable(){
        // Indices 1 to 3 are used, so stars needs at least four entries; index 0 is never changed.
        for(int i=1; i<=3; i++){
            stars[i].spriteName = "Game_Over_IMG_star_Normal";
            stars[i].transform.localScale = new Vector3(65f,65f,1f);
        }
    }
    
    void SetStar(){
        // Stored as a float. A count of 2 highlights stars 1 and 2, and a count above 3 would
        // index past stars[3].
        starCount = scrMgr.GetBestStar(lvlMgr.currentLevel);
        for(int i=1;i<=starCount;i++){
            stars[i].spriteName = starSpriteName;
            stars[i].transform.localScale = localScale;
        }
    }
    
    /// <summary>
    /// Example: 83.5 gives 01:23:50 (83 / 60, 83 % 60, 8350 % 100). A time of exactly 0 is shown as
    /// dashes.
    /// </summary>
    string FormatTime(float totalTime){
        string text;
        
        int minutes = ((int) totalTime) / 60;
        int seconds = ((int) totalTime) % 60;
        int hundredths = ((int) (totalTime * 100)) % 100;
        
        if(totalTime==0){
            text = "-- : -- : --";
        }else{
            text = string.Format("{0:00}:{1:00}:{2:00}",minutes,seconds,hundredths);
        }
        return text;
    }

    void Close(){
        
        
        if(leader.activeSelf){
            TweenPosition tween  = leader.GetComponent<TweenPosition>();
            if(tween!=null){
                tween.Play(false);
            }
        }
        
        if(leaderNoService.activeSelf){
            TweenPosition tween  = leaderNoService.GetComponent<TweenPosition>();
            if(tween!=null){
                tween.Play(false);
            }
        }
        
        // Deactivation is delayed by 0.3 seconds, after the reverse tweens have been started.
        Invoke("Delay",0.3f);
    }
    
    void Delay(){
        this.gameObject.SetActive(false);
    }
    
        void CheckInternetAvail(){
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // This only checks device reachability; whether the service is up is decided by the
            // response headers in WaitForRequest.
            WWW www = new WWW(GameConstants.serverAddress + "getTopScores/1");
            StartCoroutine(WaitForRequest(www));
        }else{
            NoNetworkPanel();
        }
    }

    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        // check for errors
        Debug.Log(www.responseHeaders);
        // Any non-empty header set counts as online, whatever the status code or body.
        if (www.responseHeaders != null && www.responseHeaders.Count > 0)
        {
            activeInternet = true;
        }else{
            Debug.Log("null headers");
            activeInternet = false;
        }

        if(activeInternet){
            leaderNoService.SetActive(false);
            leader.SetActive(true);
            // Requests the leaderboard entries for the current level before the panel slides in.
            instance.GetPlayerList(lvlMgr.currentLevel);
            
            TweenPosition tween  = leader.GetComponent<TweenPosition>();
            if(tween!=null){
                tween.Play(true);
            }
        }else{
            NoNetworkPanel();
        }
        
    }
    
    void NoNetworkPanel(){
        leader.SetActive(false);
        leaderNoService.SetActive(true);
        
        TweenPosition tween  = leaderNoService.GetComponent<TweenPosition>();
        if(tween!=null){
            tween.Play(true);
        }
    }
}
