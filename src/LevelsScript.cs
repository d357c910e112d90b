/*
 * Level-select grid. On enable it marks unlocked levels red. The play button shows the loading
 * HUD, makes the vehicle dynamic and, 0.1 seconds later, swaps the menu for the gameplay HUD and
 * starts the game. On disable it recolours the level sprites according to the stored world name
 * and hides its parent.
 */
using UnityEngine;

public class LevelsScript : MonoBehaviour {

    GameObject ParentGameObject;
    public GameObject GamePlayHUD;
    public GameObject Hold_HUD;
    public GameObject LoadingHUD;
    public GameObject PlayButtonObj;

    UISprite [] GetAllChild;
    GameObject BigfootMoto;

    public GameManagerScript GameManagerScriptRef;

	void Awake () {

        // Includes the UISprite on this object itself as well as its children. Both loops start at
        // index 1, so the first sprite found is never recoloured.
        GetAllChild = transform.gameObject.GetComponentsInChildren<UISprite>();

        ParentGameObject = transform.parent.parent.gameObject;

        BigfootMoto = GameObject.Find("Bigfoot");
	}

    void OnEnable () { 
        PlayButtonObj.SetActive(true);
        // With _levelUnlock at n, sprites 1 to n-1 turn red; a value of 0 or 1 changes none of
        // them.
        for (int i = 1; i < PlayerPrefs.GetInt ("_levelUnlock"); i++) {
            GetAllChild [i].spriteName = "LS_IMG_RedCircle";
        }
    }
    
	void Update () {
        
	}
    
    void StartWorldGamePlayButton () { 
        LoadingHUD.SetActive(true);
        PlayButtonObj.SetActive(false);
        BigfootMoto.GetComponent<Rigidbody2D> ().isKinematic = false;
        Invoke("CallGamePlay",0.1f);
    }

    void ChangeLevelSprites (string spriteName) { 
        for (int i = 1; i < GetAllChild.Length; i++) {
            GetAllChild [i].spriteName = spriteName;
        }
    }

    void CallGamePlay () {
        ParentGameObject.SetActive (false);
        GamePlayHUD.SetActive (true);
        CheckToFinish.LevelCompleteFlag = true;
        // Hold_HUD is shown only when the stored unlock count is 1.
        if (PlayerPrefs.GetInt ("_levelUnlock") == 1) {
            Hold_HUD.SetActive (true);
        }
        GameManagerScriptRef.GameStart ();

    }

 void OnDisable () {

        // An unknown world name leaves the sprites as they are; World7 reuses the World1 colour.
        if (PlayerPrefs.GetString ("worldName").Equals ("World1")) {
            ChangeLevelSprites ("LS_IMG_GreenCircle");
        } else if (PlayerPrefs.GetString ("worldName").Equals ("World2")) {
            ChangeLevelSprites ("LS_IMG_BlueCircle");
        } else if (PlayerPrefs.GetString ("worldName").Equals ("World3")) {
            ChangeLevelSprites ("LS_IMG_OrangeCircle");
        } else if (PlayerPrefs.GetString ("worldName").Equals ("World4")) {
            ChangeLevelSprites ("LS_IMG_YellowCircle");
        } else if (PlayerPrefs.GetString ("worldName").Equals ("World5")) {
            ChangeLevelSprites ("LS_IMG_Blue2Circle");
        } else if (PlayerPrefs.GetString ("worldName").Equals ("World6")) {
            ChangeLevelSprites ("LS_IMG_NeonCircle");
        } else if (PlayerPrefs.GetString ("worldName").Equals ("World7")) {
            ChangeLevelSprites ("LS_IMG_GreenCircle");
        }
        transform.parent.gameObject.SetActive (false);
    }
}
