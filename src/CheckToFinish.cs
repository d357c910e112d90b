/*
 * Handles a rider entering a Finish-tagged trigger. It marks the rider's controller as finished
 * and, in single-player, counts finishers. It saves a best lap for the player when the finishing
 * place is good enough, then calls the body trigger's Finish. The static enterBool, shared by
 * every instance, keeps the player from finishing twice in one level. Helper methods format times
 * as minutes, seconds and hundredths into labels, reload the scene with a marker key, and set
 * per-world achievement flags in PlayerPrefs from the death count.
 */
using UnityEngine;

public class CheckToFinish : MonoBehaviour {

	public UILabel CalculatedTimeLabel;
	public UILabel BestTimeLabel;
	public UILabel LevelCompleteLabel;
	
	public GameManagerScript GameManagerRef;
	public BodyTrigger_ bdTrigger;
    public static bool enterBool;
    public GameObject WorldLevelHUD;
    public GameObject GamePlayHUD;
	public GameObject WorldCompleteHUD;

	public GameObject Bg;
	public GameObject LevelCompleteHUD;

	GamePlayScript GamePlayScriptRef;

	public static bool LevelCompleteFlag;

	public CarController2D Motorcycle_ControllerRef;

    GameObject tempEndCollider;

	public LevelManager lvlMgr;
	public ScoreKeeper scrMgr;

    bool isAI;
	// Use this for initialization
	void Start () 
	{
        // The grandparent's tag decides whether this rider is AI, so the script must sit exactly
        // two levels below the rider root, or transform.parent.parent throws.
        isAI = (transform.parent.parent).tag.Equals("AI");
		GamePlayScriptRef = GamePlayHUD.GetComponent<GamePlayScript>();
	}

    void ActiveWorldLevelHUD()
    {
			// Stores a PlayerPrefs marker before reloading the current scene.
			PlayerPrefs.SetString("ReloadWorldLevel","ReloadWorldLevel");
			Application.LoadLevel(Application.loadedLevel);
            if (tempEndCollider != null)
                Destroy(tempEndCollider);
    }

	void ActiveWorldCompleteHUD()
	{
		WorldCompleteHUD.SetActive(true);
		GamePlayHUD.SetActive(false);
		Bg.SetActive (false);
		
		// Each death adds one second to the stored total: 125.5 s with 3 deaths gives 128.5 s.
		float levelTimeTaken = PlayerPrefs.GetFloat("LevelsTotalTime") + (PlayerPrefs.GetInt("DieCounter"));
		// For 128.5 s, minutes = 2 and seconds = 8.
		int minutes = (int)(levelTimeTaken / 60);
		int seconds = (int)(levelTimeTaken % 60);
		// Hundredths come from the fractional part: 128.5 * 100 = 12850, and % 100 leaves 50, so
		// the label reads 02:08:50.
		int hundredths = (int)((levelTimeTaken * 100)  % 100);
		string CalculatedTime = string.Format("{0:00}:{1:00}:{2:00}",minutes,seconds,hundredths);
		CalculatedTimeLabel.text = CalculatedTime;
		// A time scale of zero freezes physics and scaled time while the summary is shown.
		Time.timeScale = 0;

        if (tempEndCollider != null)
            Destroy(tempEndCollider);
	}
    
    void OnTriggerEnter2D(Collider2D other)
    {
        
        if (other.gameObject.CompareTag("Finish"))
        {
            // The static flag lets the player finish only once per level; an AI rider's own
            // finished state below does the same for it.
            if ((!enterBool) || isAI)
            {
                // Only an object named EndCollider is remembered for later destruction; other
                // Finish-tagged objects still count as a finish.
                if ((other.gameObject.name).Equals("EndCollider"))
                    tempEndCollider = other.gameObject;
                
                // A rider who died, or has already finished, does not count as finishing.
                if (Motorcycle_ControllerRef.playerState != CarController2D.PlayerStates.Die && Motorcycle_ControllerRef.playerState != CarController2D.PlayerStates.LevelFinish)
                {
                    GetComponent<Rigidbody2D>().angularDrag = 0; 
                    
                    // The state is set before anything else, so a second contact with the trigger
                    // fails the state check above.
                    Motorcycle_ControllerRef.playerState = CarController2D.PlayerStates.LevelFinish;
                    // In single-player, every finisher, player or AI, increments the shared count,
                    // so the player's place is that count. With minimumPositionToClear at 3, the
                    // player finishing after two AI riders gets 3 and the lap is saved.
                    if (!(RetainedUserPicksScript.Instance.multiplayerGame)) {
						AIManager.pInstance.noOfPlayersFinished++;
						if (!isAI) {
							enterBool = true;
							if (AIManager.pInstance.noOfPlayersFinished <= AIManager.pInstance.minimumPositionToClear) {
								scrMgr.SetBestLap(lvlMgr.currentLevel, GamePlayScriptRef.currentTime);
								LevelCompleteFlag = false;
							}
						}
					}
                    else {
						// In multiplayer the player is marked finished with no place check and no
						// lap saved.
						enterBool = true;
		                LevelCompleteFlag = false;
					}
		            // Every counted finisher, AI included, reaches the body trigger's Finish.
		            bdTrigger.Finish();
                }
            }
        }
    }


    /// <summary>
    /// Formats the current run time and the stored best lap the same way: 75.25 s gives 01:15:25.
    /// </summary>
    void ActivateLevelCompleteHUD()
	{
		float time = GamePlayScriptRef.currentTime;
		float bestTime = scrMgr.GetBestLap(lvlMgr.currentLevel);

		int timeInSec = (int)time;
		
		int minutes = timeInSec / 60;
		int seconds = timeInSec % 60;
		int hundredths = ((int)(time * 100)%100);
		
		string totalTime = string.Format("{0:00}:{1:00}:{2:00}",minutes,seconds,hundredths);
		CalculatedTimeLabel.text = totalTime;

		timeInSec = (int)bestTime;
		
		minutes = timeInSec / 60;
		seconds = timeInSec % 60;
		hundredths = ((int)(bestTime * 100)%100);
		
		totalTime = string.Format("{0:00}:{1:00}:{2:00}",minutes,seconds,hundredths);
		BestTimeLabel.text = totalTime;
	}

	void GooglePlayScoreManagement(float worldCompleteTime)
	{
	}
	/// <summary>
	/// Maps the world name stored in PlayerPrefs to its pair of achievement ids; any other name
	/// does nothing.
	/// </summary>
	void GooglePlayAchievement()
	{
		switch(PlayerPrefs.GetString("worldName"))
		{
		case "World1":
			AchievementCheck("ACHIEVEMENT_ID_W1_10","ACHIEVEMENT_ID_W1_20");
			break;
		case "World2":
			AchievementCheck("ACHIEVEMENT_ID_W2_10","ACHIEVEMENT_ID_W2_20");
			break;
		case "World3":
			AchievementCheck("ACHIEVEMENT_ID_W3_10","ACHIEVEMENT_ID_W3_20");
			break;
		case "World4":
			AchievementCheck("ACHIEVEMENT_ID_W4_10","ACHIEVEMENT_ID_W4_20");
			break;
		case "World5":
			AchievementCheck("ACHIEVEMENT_ID_W5_10","ACHIEVEMENT_ID_W5_20");
			break;
		case "World6":
			AchievementCheck("ACHIEVEMENT_ID_W6_10","ACHIEVEMENT_ID_W6_20");
			break;
		case "World7":
			AchievementCheck("ACHIEVEMENT_ID_W7_10","ACHIEVEMENT_ID_W7_20");
			break;
		}
	}
	void AchievementCheck(string kill_10_id,string kill_20_id)
	{
		// Sets a one-time flag per world. Up to 10 deaths sets the _10 key, 11 to 20 sets the _20
		// key, and more than 20 sets neither. A flag already at 1 is left alone.
		if (PlayerPrefs.GetInt("DieCounter") <= 10)
		{
			if (PlayerPrefs.GetInt(PlayerPrefs.GetString("worldName")+"achievement_10")==0)
			{
				PlayerPrefs.SetInt(PlayerPrefs.GetString("worldName")+"achievement_10",1);
				NGUIDebug.Log("kill_10_id"+PlayerPrefs.GetInt(PlayerPrefs.GetString("worldName")+"achievement_10"));
			}
		}
		if (PlayerPrefs.GetInt("DieCounter") > 10 && PlayerPrefs.GetInt("DieCounter") <= 20)
		{
			if (PlayerPrefs.GetInt(PlayerPrefs.GetString("worldName")+"achievement_20")==0)
			{
				PlayerPrefs.SetInt(PlayerPrefs.GetString("worldName")+"achievement_20",1);
				NGUIDebug.Log("kill_20_id"+PlayerPrefs.GetInt(PlayerPrefs.GetString("worldName")+"achievement_20"));
			}
		}
	}	
}
