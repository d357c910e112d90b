/*
 * Drives the level-select screen. Each time it is enabled it draws star icons for the unlocked
 * levels, shows the coin count and reveals the unlocked level buttons, and each disable destroys
 * those stars again. The highest unlocked level and the current level are kept in PlayerPrefs
 * behind two properties whose getters re-read storage on every access. StartLevel either opens the
 * unlock dialog for the next locked level or stores the chosen level. Play then hides this screen
 * and starts the game after a short delay. Unlocking with coins or with a rewarded video raises
 * levelUnlocked and turns this object off and on so the stars and buttons are rebuilt.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SmartLocalization;

public class LevelManager : MonoBehaviour
{
    public GameObject MenuHUD;
    public GameObject GamePlayHUD;
    public GameObject Hold_HUD;
    public GameObject LoadingHUD;
    public GameObject shop_HUD;
    public GameObject multiplayerHUD;
    public GameObject Ranking_HUD;
    public GameObject LevelLockedHUD;
    public GameObject LevelUnlockedHUD;

    private GameObject BigfootMoto;

    public GameManagerScript GameManagerScriptRef;
    public GameOverScript gameOverScriptRef;

    public int defaultLevel;
    public UILabel coinLabel;

    public string lockedSpriteName;
    public UISprite[] levelBtns;
    public GameObject[] levelLockedLabels;
    public GameObject[] levelLabels;
    /// <summary>
    /// PlayerPrefs key under which the highest unlocked level number is saved.
    /// </summary>
    private string levelKey = "UnlockedLevel";
    public int currentUnlockedLevel;
    public UILabel coinRequirement;
    public UILabel bribeLvlLabel;
    public ScoreKeeper scrMgr;
    public GameObject outOfCoins_HUD;
    public GameObject bg_Pay_HUD;
    /// <summary>
    /// Horizontal page targets for the drag panel. FindIndex checks indexes 1 to 5 and NextStage
    /// can read index 5, so at least six entries are needed.
    /// </summary>
    public float[] clipValues;
    public int clipPosition;
    public GameObject DragPanel;

    /// <summary>
    /// Selection passed to StartLevel. levelID is checked against levelUnlocked, world and level
    /// are saved for analytics, and isNextBtn chooses between reloading the scene and showing the
    /// start dialog.
    /// </summary>
    public struct KeyPair
    {
        public string world;
        public int level;
        public int levelID;
        public bool isNextBtn;
    }
    /// <summary>
    /// level is scratch for the property accessors. selectedLevel remembers which locked level the
    /// unlock dialog shows, for PayToUnlock and VideoSuccess.
    /// </summary>
    private int level, selectedLevel;
    public static LevelManager mInstance = null;
    public static LevelManager pInstance { get { return mInstance; } }
    List<GameObject> starCollection;
    public GameObject noStarPrefab;
    public GameObject starPrefab;
    public Transform starHolder;

    public GameObject watchVideo;

    void Awake()
    {
        // The first instance to wake keeps the static slot; later instances do not replace it.
        if (mInstance == null)
        {
            mInstance = this;
        }
        // Its Rigidbody2D is switched out of kinematic mode in Play.
        BigfootMoto = GameObject.FindGameObjectWithTag("Player");
        starCollection = new List<GameObject>();
    }

    void Start()
    {
        clipPosition = 1;
    }

    /// <summary>
    /// Runs on every enable, including the off/on toggle after an unlock, so the stars, coins and
    /// button states always reflect current storage.
    /// </summary>
    void OnEnable()
    {
             
        SetStars();
        coinLabel.text = scrMgr.coinOwned.ToString();
        SetLockedSprites();
    }
    void OnDisable()
    {
        // Destroying the icons here keeps the next OnEnable from stacking a second set on top.
        for(int i = 0; i < starCollection.Count; i++)
        {
            Destroy(starCollection[i]);
        }
        starCollection.Clear();
    }
    // Update is called once per frame
    void Update()
    {

        // Escape closes the topmost dialog in a fixed order. The start dialog closes first.
        // Out-of-coins goes back to the locked dialog, and the locked dialog closes with its
        // background. Otherwise, if neither the shop nor the ranking screen is open, the screen
        // returns to the menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Level");
            if (LevelUnlockedHUD.activeSelf)
            {
                LevelUnlockedHUD.SetActive(false);
            }
            else if (outOfCoins_HUD.activeSelf)
            {
                outOfCoins_HUD.SetActive(false);
                LevelLockedHUD.SetActive(true);
            }
            else if (LevelLockedHUD.activeSelf)
            {
                LevelLockedHUD.SetActive(false);
                bg_Pay_HUD.SetActive(false);
            }
            else if (!(shop_HUD.activeSelf || Ranking_HUD.activeSelf) )
            {
                MenuHUD.SetActive(true);
                gameObject.SetActive(false);
            }

        }
    }


    /// <summary>
    /// Falls back to defaultLevel when nothing is saved. Only the setter updates
    /// currentUnlockedLevel, so that field can lag behind storage until the first assignment.
    /// </summary>
    public int levelUnlocked
    {
        get
        {
            level = PlayerPrefs.GetInt(levelKey, defaultLevel);
            return level;
        }
        set
        {
            level = value;
            currentUnlockedLevel = level;
            PlayerPrefs.SetInt(levelKey, level);
        }
    }
    /// <summary>
    /// Level picked to play, saved under its own key and read back on every get.
    /// </summary>
    public int currentLevel
    {
        get
        {
            level = PlayerPrefs.GetInt("CurrentLvl", defaultLevel);
            return level;
        }
        set
        {
            level = value;
            PlayerPrefs.SetInt("CurrentLvl", level);
        }
    }


    /// <summary>
    /// Indexes are level numbers starting at 2, so level 1's labels are never touched. Example:
    /// levelUnlocked 4 reveals levels 2, 3 and 4, then starts the scale tween on level 4's button.
    /// Both arrays need levelUnlocked + 1 entries.
    /// </summary>
    private void SetLockedSprites()
    {
        for (int i = 2; i < levelUnlocked + 1; i++)
        {
            levelLockedLabels[i].SetActive(false);
            levelLabels[i].SetActive(true);
        }
        levelLockedLabels[levelUnlocked].transform.parent.gameObject.GetComponent<TweenScale>().enabled = true;
    }

    private void SetStars()
    {
        // Levels run from 1 to levelUnlocked and stop at 36, so at most 35 levels get stars.
        for (int i = 1; i <= levelUnlocked; i++)
        {
            if (i == 36)
            {
                return;
            }
            // Three slots per level: a filled star where the slot number is within the best
            // rating, an empty one otherwise. Example: a best of 2 gives filled slots 1 and 2 and
            // an empty slot 3.
            for (int j = 1; j < 4; j++)
            {
                float star = scrMgr.GetBestStar(i);
                if (j > star)
                {
                    GameObject starIcon = Instantiate(noStarPrefab, levelBtns[i].transform.position,
                                                             Quaternion.identity) as GameObject;
                    starCollection.Add(starIcon);
                    if (j == 1)
                    {
                        // Each icon is parented first and then offset; the rotation is applied
                        // last, so the offsets move along unrotated axes. The side stars are
                        // smaller and tilted by 20 degrees, and the middle one is larger and
                        // higher.
                        starIcon.transform.parent = starHolder;
                        starIcon.transform.Translate(new Vector3(-0.12f, 0.19f, 0f));
                        starIcon.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                        starIcon.transform.Rotate(0f, 0f, -20f);
                    }
                    else if (j == 2)
                    {
                        starIcon.transform.parent = starHolder;
                        starIcon.transform.Translate(new Vector3(-0.005f, 0.26f, 0f));
                        starIcon.transform.localScale = new Vector3(0.65f, 0.65f, 1f);
                    }
                    else if (j == 3)
                    {
                        starIcon.transform.parent = starHolder;
                        starIcon.transform.Translate(new Vector3(0.12f, 0.22f, 0f));
                        starIcon.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                        starIcon.transform.Rotate(0f, 0f, 20f);
                    }

                }
                else
                {
                    GameObject starIcon = Instantiate(starPrefab, levelBtns[i].transform.position,
                                                             Quaternion.identity) as GameObject;
                    starCollection.Add(starIcon);
                    if (j == 1)
                    {
                        starIcon.transform.parent = starHolder;
                        starIcon.transform.Translate(new Vector3(-0.12f, 0.19f, 0f));
                        starIcon.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                        starIcon.transform.Rotate(0f, 0f, -20f);
                    }
                    else if (j == 2)
                    {
                        starIcon.transform.parent = starHolder;
                        starIcon.transform.Translate(new Vector3(-0.005f, 0.26f, 0f));
                        starIcon.transform.localScale = new Vector3(0.65f, 0.65f, 1f);
                    }
                    else if (j == 3)
                    {
                        starIcon.transform.parent = starHolder;
                        starIcon.transform.Translate(new Vector3(0.12f, 0.22f, 0f));
                        starIcon.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                        starIcon.transform.Rotate(0f, 0f, 20f);
                    }
                }
            }
        }
    }

    void StartLevel(KeyPair msg)
    {
        // Only the next locked level opens the unlock dialog; clicks on levels further ahead do
        // nothing. Example: with 5 unlocked, level 6 shows price[5], while level 8 is ignored.
        if (msg.levelID > levelUnlocked)
        {
            if (msg.levelID == (levelUnlocked + 1))
            {
                selectedLevel = msg.levelID;
                bg_Pay_HUD.SetActive(true);
                LevelLockedHUD.SetActive(true);
                // Uses the localized "LEVEL" word when a language manager is present, otherwise
                // the plain English word.
                if (SmartLocalization.Selected_locale.pInstance.thisLanguageManager != null)
                {
                    bribeLvlLabel.text = SmartLocalization.Selected_locale.pInstance.thisLanguageManager.GetTextValue("LEVEL") + " " + msg.levelID;
                }
                else
                    bribeLvlLabel.text = "LEVEL" + msg.levelID;
                coinRequirement.text = gameOverScriptRef.price[msg.levelID - 1].ToString();
                Debug.Log("Level Locked");
                // The watch-video option appears only when a rewarded video is reported available.
                if (AdmobInterstitialManager.pInstance != null && AdmobInterstitialManager.pInstance.RWAvailable())
                {
                    watchVideo.SetActive(true);
                }
                else
                {
                    watchVideo.SetActive(false);
                }
            }
            return;
        }

        // Stores the chosen level and resets the death counter and the accumulated time before
        // play starts.
        currentLevel = msg.levelID;
        PlayerPrefs.SetString("worldName", msg.world);
        PlayerPrefs.SetInt("DieCounter", 1);
        PlayerPrefs.SetInt("_levelUnlock", msg.level);
        PlayerPrefs.SetFloat("LevelsTotalTime", 0);
        // The next-level path reloads the loaded scene with a restart flag saved. Otherwise the
        // start dialog is shown, and Play closes it.
        if (msg.isNextBtn)
        {
            PlayerPrefs.SetString("Restart", "Restart_Level");
            Application.LoadLevel(Application.loadedLevel);
        }
        else
        {
            LevelUnlockedHUD.SetActive(true);
        }

    }
    /// <summary>
    /// Called by name through Invoke in Play, so renaming it breaks that call.
    /// </summary>
    void CallGamePlay()
    {
        GamePlayHUD.SetActive(true);
        CheckToFinish.LevelCompleteFlag = true;

        if ((Analytics.pInstance != null) && PlayerPrefs.HasKey("_levelUnlock"))
        {
            Analytics.pInstance.LogEvent("InGame ", "StartPlay " + PlayerPrefs.GetString("worldName"), "Level " + PlayerPrefs.GetInt("_levelUnlock"), 5);
        }
        GameManagerScriptRef.GameStart();
    }
    /// <summary>
    /// Makes the player's body dynamic again and starts gameplay after 0.2 seconds while the
    /// loading screen is visible.
    /// </summary>
    void Play()
    {
        LevelUnlockedHUD.SetActive(false);
        gameObject.SetActive(false);
        LoadingHUD.SetActive(true);
        BigfootMoto.GetComponent<Rigidbody2D>().isKinematic = false;
        Invoke("CallGamePlay", 0.2f);
    }

    void Ranking_Button()
    {
        // The ranking screen needs a network connection; without one, an Android toast is shown
        // instead.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Ranking_HUD.SetActive(true);
        }
        else
        {
            Prime31.EtceteraAndroid.showToast("Active internet not found!", true);
        }
    }
    void PayToUnlock()
    {
        Debug.Log(scrMgr.coinOwned);
        Debug.Log(gameOverScriptRef.price[selectedLevel - 1]);
        Debug.Log("Pay_Btn");
        // Coins must exceed the price: with a price of 500, owning exactly 500 goes to the
        // out-of-coins dialog.
        if (scrMgr.coinOwned > gameOverScriptRef.price[selectedLevel - 1])
        {
            // Charges only while the selected level is still the next one to unlock.
            if (selectedLevel == levelUnlocked + 1)
            {
                scrMgr.coinOwned -= gameOverScriptRef.price[selectedLevel - 1];
                levelUnlocked++;
                LevelLockedHUD.SetActive(false);
                bg_Pay_HUD.SetActive(false);
                // Toggling off and on runs OnDisable and OnEnable, which rebuild the stars and the
                // button states for the new unlock.
                this.gameObject.SetActive(false);
                this.gameObject.SetActive(true);
            }
        }
        else
        {
            LevelLockedHUD.SetActive(false);
            Debug.Log("Insufficient Funds!");
            outOfCoins_HUD.SetActive(true);
        }
    }
    void ClosePanel()
    {
        Debug.Log("Cross_Btn");
        LevelLockedHUD.SetActive(false);
        bg_Pay_HUD.SetActive(false);
    }
    void BuyCoins()
    {
        Debug.Log("BuyCoins_Btn");
        gameObject.SetActive(false);
        outOfCoins_HUD.SetActive(false);
        bg_Pay_HUD.SetActive(false);
        // Tags the purchase as a level-clearing one before the shop opens.
        GameManagerScript.pInstance.myShopping = GameManagerScript.ShoppingType.ClearLevel;
        shop_HUD.SetActive(true);
    }
    void CoinButton()
    {
        shop_HUD.SetActive(true);
    }void ShowVideo()
    {
        if (AdmobInterstitialManager.pInstance != null)
        {
            AdmobInterstitialManager.pInstance.ShowRW();
            Debug.Log("ShowVideo_Btn");
        }
    }
    /// <summary>
    /// EventHandler-shaped callback for a finished rewarded video. It unlocks the same way as
    /// PayToUnlock but charges no coins.
    /// </summary>
    public void VideoSuccess(object sender, EventArgs e)
    {
        if (selectedLevel == levelUnlocked + 1)
        {
            levelUnlocked++;
            LevelLockedHUD.SetActive(false);
            bg_Pay_HUD.SetActive(false);
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }

    }
    void NextStage()
    {
        Debug.Log("Right");
        SpringPanel springPan = DragPanel.GetComponent<SpringPanel>();
       
        if (springPan != null)
        {
            float xValue = springPan.target.x;
            // Maps the panel's current target to a page index and clamps it to 4, so index + 1
            // stays within clipValues[5]. An unmatched position (0) moves to clipValues[1].
            clipPosition = FindIndex(xValue);
            clipPosition = clipPosition > 4 ? 4 : clipPosition;

            springPan.target.x = clipValues[clipPosition + 1];
            springPan.enabled = true;
        }
        else
        {
            // With no SpringPanel yet, one is added and the stored clipPosition is used instead of
            // the panel's position.
            springPan = DragPanel.AddComponent<SpringPanel>();
            springPan.target.x = clipValues[clipPosition + 1];
        }
    }
    void PreviousStage()
    {
        Debug.Log("Left");

        SpringPanel springPan = DragPanel.GetComponent<SpringPanel>();
        if (springPan != null)
        {
            float xValue = springPan.target.x;
            clipPosition = FindIndex(xValue);
            // Clamped to at least 2 so index − 1 never drops below 1. An unmatched position (0)
            // also becomes 2 and moves to clipValues[1].
            clipPosition = clipPosition < 2 ? 2 : clipPosition;
            springPan.target.x = clipValues[clipPosition - 1];
            springPan.enabled = true;
        }
        else
        {
            springPan = DragPanel.AddComponent<SpringPanel>();
            springPan.target.x = clipValues[clipPosition - 1];
        }
    }

    void BackButton()
    {

        this.gameObject.SetActive(false);
        MenuHUD.SetActive(true);
        bg_Pay_HUD.SetActive(false);
        LevelLockedHUD.SetActive(false);
        outOfCoins_HUD.SetActive(false);

    }
    /// <summary>
    /// Returns the first index from 1 to 5 whose value lies within 500 of the given x, or 0 when
    /// none matches.
    /// </summary>
    int FindIndex(float value)
    {
        for (int i = 1; i < 6; i++)
        {
            if (value > (clipValues[i] - 500.0f) && value < (clipValues[i] + 500.0f))
            {
                return i;
            }
        }
        return 0;
    }

    public void MultiplayerStart()
    {
        MenuHUD.SetActive(false);
        multiplayerHUD.SetActive(false);
        // Runs level 1 on the next-level path, so StartLevel saves it and reloads the scene with
        // the restart flag, and gameplay is then started straight away.
        KeyPair keypair;
        keypair = new KeyPair();
        keypair.world = "Multiplayer";
        keypair.level = 1;
        keypair.levelID = 1;
        keypair.isNextBtn = true;
        StartLevel(keypair);
        CallGamePlay();
    }
    void Close_OutOfCoins()
    {
        outOfCoins_HUD.SetActive(false);
        bg_Pay_HUD.SetActive(false);
    }
    public void AddCoins()
    {
        // Goes through the coinOwned setter, which saves the total and refreshes the gameplay
        // label.
        scrMgr.coinOwned += 300;
    }
}
