/*
 * Drives the in-level HUD for a single run. Start adjusts the layout for multiplayer, and OnEnable
 * resets the labels and flags and subscribes SetStartEndPos to GameManagerScript.Spawned, so the
 * spawned player and finish positions give the track length. Each Update applies the stored sound
 * setting once per enable. It starts the run on the first press (or once the multiplayer countdown
 * has finished) and starts the timer on a later frame. It then shows elapsed time and progress
 * while the static CheckToFinish.LevelCompleteFlag is true, and spawns birds ahead of the vehicle
 * from time to time. PauseHUDActive and CancelExitMultiplayer stop and resume play through
 * Time.timeScale, that flag and the controller state.
 */
using UnityEngine;
using System.Collections;
using System;
using SmartLocalization;

public class GamePlayScript : MonoBehaviour
{
    public GameObject PauseHUD;
    public GameObject Bg;
    public GameObject Hold_HUD;
    public GameObject pauseButtonObj;
    public GameObject LoadingHUD;
    public GameObject MultiplayerExitHUD;
    public GameObject Bg_Image;
    public GameObject levelDisplay;
    public GameObject timeDisplay;
    public GameObject lifeDisplay;
    public GameObject coinDisplay;

    public GameObject multiplayerPlayerPositionHUD;
    
    public UILabel DieCounter;
    public UILabel MinutesLabel;
    public UILabel SecondsLabel;
    public UILabel MiliSecondsLabel;  
    public UILabel LevelCompleteLabel;
    public UILabel LevelNo;
    public UILabel CoinCount;
    public UILabel CountDownDisplay;

    public float startTime;
    string textTime;
    string textTime1;
    private TimeSpan  _starttime;
    private TimeSpan  _spantime;
    public float currentTime; 
    public bool touchFlag;
    public CarController2D MotorRef;
    public int SoundFlag;
    public AudioSource _AudioSource;
    public UISlider progressSlider;

    private Vector3 startPos;
    private Vector3 finishPos;
    public Transform bikeRef;

    public LevelManager lvlMgr;
    public ScoreKeeper scrMgr;

    public float totalDistance;
    public float progress;
    public bool start;
    public Rigidbody2D backWheelRigidbody;
    /// <summary>
    /// Level-relative time, in whole seconds, after which the next bird may spawn.
    /// </summary>
    private int nextInstantiateTime = 10;
    public GameObject[] bird;
    bool isInstantiate;

    int minutes;
    int seconds;
    int hundredths;
    string[] words;

     /// <summary>
     /// Set in Start, so pInstance returns null until this component's Start has run, and
     /// afterwards refers to the instance that started most recently.
     /// </summary>
     static GamePlayScript mInstance;
    public static GamePlayScript pInstance
    {
        get{
            return mInstance;
        }
    }

    void Start () {

        mInstance = this;

        // In multiplayer, the level, life and coin panels and the pause button are hidden, and the
        // timer is moved to a different anchor offset.
        if(RetainedUserPicksScript.Instance.multiplayerGame){
            levelDisplay.SetActive(false);
            lifeDisplay.SetActive(false);
            coinDisplay.SetActive(false);
            pauseButtonObj.SetActive(false);

            timeDisplay.GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.01f, -0.34f);

            multiplayerPlayerPositionHUD.SetActive(true);
        }

	    // The first bird may appear ten seconds after the current level time, truncated to whole
	    // seconds.
	    nextInstantiateTime = (int)Time.timeSinceLevelLoad+10;
    }
    
    void Update () {

        // Only a SoundFlag of 0 triggers this block. OnEnable resets it to 0, and setting it to 3
        // makes the mute state apply once until it is reset. An empty preference counts as sound
        // on.
        if (PlayerPrefs.GetString ("Sound").Equals ("OFF") && SoundFlag == 0) {
            _AudioSource.mute = true;
            Debug.Log ("klfdskjf");
            SoundFlag = 3;
        } else if (PlayerPrefs.GetString ("Sound").Equals ("ON")||PlayerPrefs.GetString("Sound").Equals(string.Empty)) {
            if (SoundFlag == 0) {
                _AudioSource.mute = false;
                Debug.Log ("lllll");
                SoundFlag = 3;
            }
        }

        // Timing runs only after start and touchFlag are both set and while LevelCompleteFlag is
        // true. Time.time is scaled, so time spent at timeScale 0 while paused does not add to
        // currentTime.
        if (start && CheckToFinish.LevelCompleteFlag && touchFlag) 
        {
            currentTime = Time.time - startTime;

            // Example: currentTime 75.437 gives minutes 1, seconds 15 and hundredths 43 (7543 %
            // 100), shown as "01 : ", "15 :" and "43".
            minutes = (int) currentTime / 60;
            seconds = (int) currentTime % 60;
            hundredths = (int) (currentTime * 100) % 100;

            textTime = string.Format("{0:00}:{1:00}:{2:00}",minutes,seconds,hundredths);
            // Formatting first and then splitting keeps the two-digit zero padding for each
            // separate label.
            words = textTime.Split (':');

            MinutesLabel.text = words[0] + " : ";
            SecondsLabel.text = words[1] + " :";
            MiliSecondsLabel.text = words[2];

		    // Progress is the x distance travelled divided by the start-to-finish x distance. For
		    // example, start x 0, finish x 200 and bike x 50 give 0.25. It is not clamped, and
		    // totalDistance is only set when Spawned fires.
		    progress = (bikeRef.position - startPos).x / totalDistance;
		    progressSlider.sliderValue = progress;
        }
        else
        {
            // A press, or the multiplayer start flag, has to be seen on two frames. The first sets
            // start and unlocks the back wheel's rotation, and a later frame records startTime. In
            // multiplayer the flag stays true, so both steps happen on consecutive frames.
            if(Input.GetMouseButton(0)|| RetainedUserPicksScript.Instance.isMPGameStarted){
                if(!start)
                {
				    start = true;
                    backWheelRigidbody.fixedAngle = false;
                }
                else if(!touchFlag)
                {
                    touchFlag = true;
                    startTime = Time.time;
                }
            }
        }

        // Birds spawn only while the vehicle is Running, 20 units ahead and 3 units up. The next
        // one is due 5 to 15 whole seconds later, since the integer Random.Range excludes its
        // upper bound. The prefab index is 0 to 2, so bird needs at least three entries.
        if (Time.timeSinceLevelLoad > nextInstantiateTime && MotorRef.playerState == CarController2D.PlayerStates.Running)
        {
            nextInstantiateTime = (int) Time.timeSinceLevelLoad + UnityEngine.Random.Range(5, 16);
            Instantiate (bird [UnityEngine.Random.Range(0, 3)].gameObject,MotorRef.transform.position + new Vector3(20f,3f,0f),Quaternion.identity);
        }

    }
    
    /// <summary>
    /// Stores a restart marker and sets the camera's firstRun before reloading the current scene.
    /// </summary>
    void RestartButton(){
        PlayerPrefs.SetString("Restart", "Restart_Level");
        Camera.main.transform.GetComponent<CameraFollow2D>().firstRun = true;
        Application.LoadLevel(Application.loadedLevel);
    }
    
    /// <summary>
    /// Clearing LevelCompleteFlag stops the timer and progress updates, and timeScale 0 halts
    /// scaled time until a resume path sets it back to 1. Multiplayer shows the exit prompt and
    /// mutes audio if sound is on; single player shows the pause panel, whose own OnEnable does the
    /// muting.
    /// </summary>
    public void PauseHUDActive(){
        CheckToFinish.LevelCompleteFlag = false;
        MotorRef.playerState = CarController2D.PlayerStates.Pause;
        Time.timeScale = 0;
        if(RetainedUserPicksScript.Instance.multiplayerGame){
            MultiplayerExitHUD.SetActive(true);
            if(PlayerPrefs.GetString("Sound").Equals("ON")||PlayerPrefs.GetString("Sound").Equals(string.Empty)){
                _AudioSource.mute = true;
            }
        }else{
            PauseHUD.SetActive(true);
        }
    }

    /// <summary>
    /// Subscribed here and removed in OnDisable, so start and finish positions are refreshed only
    /// by spawns that happen while this HUD is active.
    /// </summary>
    public void OnEnable () {
        GameManagerScript.Spawned += SetStartEndPos;
        if(SoundManager.Instance!=null)
        {
            SoundManager.Instance.ChangeVolume(0.3f);
        }
        SoundFlag = 0;
        // The label holding the key "LEVEL" is passed to the localiser first, and the level number
        // is appended afterwards.
        LevelNo.text = "LEVEL";
        Selected_locale.pInstance.OnValueChangeLocale(LevelNo);
        LevelNo.text = LevelNo.text + ":" +lvlMgr.currentLevel;
        LevelCompleteLabel.gameObject.SetActive(false);
        currentTime = 0;
        MinutesLabel.text = "00:";
        SecondsLabel.text = "00:";
        MiliSecondsLabel.text = "00";

        DieCounter.text = PlayerPrefs.GetInt("DieCounter").ToString ();
        Bg.SetActive (false);
        
        touchFlag = false;
        // Setting this back to true lets the timer run again once the start presses have happened.
        CheckToFinish.LevelCompleteFlag = true;
        start = false;
        
        CoinCount.text = scrMgr.coinOwned.ToString();
        
        LoadingHUD.SetActive(false);
        if(RetainedUserPicksScript.Instance.multiplayerGame){
            // Multiplayer input only begins after the countdown sets isMPGameStarted.
            StartCoroutine(DelayTime());
        }
    }
    
     void OnDisable () {
         Bg.SetActive(true);
         if(SoundManager.Instance!=null)
         {
            SoundManager.Instance.ChangeVolume(1);
         }
         GameManagerScript.Spawned -= SetStartEndPos;
     }   


     /// <summary>
     /// Takes the first objects tagged Player and Finish. totalDistance measures horizontal
     /// distance only.
     /// </summary>
     void SetStartEndPos() {
        bikeRef = GameObject.FindGameObjectWithTag("Player").transform;
        startPos = bikeRef.transform.position;
        finishPos = GameObject.FindGameObjectWithTag("Finish").transform.position;
        totalDistance = (finishPos - startPos).x;
     }


     /// <summary>
     /// Restores normal time before handing the exit over to the game manager.
     /// </summary>
     public void ExitMultiplayerGame(){
        Time.timeScale = 1;
        GameManagerScript.pInstance.ExitMultiplayerGame();
    }

    /// <summary>
    /// Undoes PauseHUDActive for multiplayer: it hides the prompt, restores time, the Running state
    /// and the timing flag, and unmutes audio if sound is on.
    /// </summary>
    public void CancelExitMultiplayer(){
        MultiplayerExitHUD.SetActive(false);
        Time.timeScale = 1;
		MotorRef.playerState = CarController2D.PlayerStates.Running;
        CheckToFinish.LevelCompleteFlag = true;

        if(PlayerPrefs.GetString("Sound").Equals("ON") || PlayerPrefs.GetString("Sound").Equals(string.Empty)){
            if(_AudioSource!=null){
                _AudioSource.mute = false;
            }
        }
    }

    /// <summary>
    /// Shows 3, 2 and 1 at one-second intervals of scaled time, then sets isMPGameStarted so that
    /// Update begins the run. When multiplayerAI is set, the AIPlayer on the Player-tagged object
    /// is given that object as its vehicle.
    /// </summary>
    public IEnumerator DelayTime(){
        Bg_Image.SetActive(true);

        CountDownDisplay.gameObject.SetActive(true);
        CountDownDisplay.text = "3";
        yield return new WaitForSeconds(1.0f);

        CountDownDisplay.text = "2";
        yield return new WaitForSeconds(1.0f);

        CountDownDisplay.text = "1";
        yield return new WaitForSeconds(1.0f);

        CountDownDisplay.gameObject.SetActive(false);

        Bg_Image.SetActive(false);
        
        RetainedUserPicksScript.Instance.isMPGameStarted = true;

        if(MultiplayerUI.Instance.multiplayerAI){
            GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
            if(playerObj!= null){
                AIPlayer aiTester  = playerObj.GetComponent<AIPlayer>();
                aiTester.SetVehicle(playerObj);
            }
        }
        
    }
}
