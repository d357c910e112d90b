/*
 * Options screen that shows and toggles the stored sound setting. It returns to the pause HUD or
 * the main menu depending on the OptionHUD preference written by the pause screen.
 */
using UnityEngine;
using SmartLocalization;

public class OptionScript : MonoBehaviour {

    public GameObject PauseHUD;
    public GameObject MainMenuHUD;
    public UILabel SoundLabel;

    public GamePlayScript GamePlayScriptRef;
    public AudioSource _AudioSource;
    
    void Start () {

    }

    void OnEnable () {
         if (PlayerPrefs.GetString ("OptionHUD").Equals ("PauseHUD")) {
            
        }
        // Labels are localised. An empty preference leaves the label unchanged here, although
        // SoundButton treats empty as on.
        if (PlayerPrefs.GetString ("Sound").Equals ("OFF")) {
            SoundLabel.text = Selected_locale.pInstance.thisLanguageManager.GetTextValue("OFF");
        } else if (PlayerPrefs.GetString ("Sound").Equals ("ON")) {
            SoundLabel.text = Selected_locale.pInstance.thisLanguageManager.GetTextValue("ON");
        }

    }

    void SoundButton () {

        // Turning sound off writes SoundFlag 0, which is the only value GamePlayScript.Update acts
        // on, so the mute is applied on a later frame; turning sound on writes 1.
        if (PlayerPrefs.GetString ("Sound").Equals ("OFF")) {
            SoundLabel.text = Selected_locale.pInstance.thisLanguageManager.GetTextValue("ON");
            GamePlayScriptRef.SoundFlag = 1;
            PlayerPrefs.SetString ("Sound", "ON");
        } else if (PlayerPrefs.GetString ("Sound").Equals ("ON") || PlayerPrefs.GetString ("Sound").Equals (string.Empty)) {
            SoundLabel.text = Selected_locale.pInstance.thisLanguageManager.GetTextValue("OFF");
            GamePlayScriptRef.SoundFlag = 0;
            PlayerPrefs.SetString ("Sound", "OFF");
        }

    }
    
    void Update () {

        if (Input.GetKeyDown (KeyCode.Escape)) {
            // When coming from pause, the marker is overwritten with a single space, so a later
            // visit opened from the main menu returns there.
            if (PlayerPrefs.GetString ("OptionHUD").Equals ("PauseHUD")) {
                this.gameObject.SetActive (false);
                PauseHUD.SetActive (true);
                PlayerPrefs.SetString ("OptionHUD", " ");
            } else {
                this.gameObject.SetActive (false);
                MainMenuHUD.SetActive (true);
            }
        }
    }
    
    /// <summary>
    /// Uses the same routing as the Escape handling in Update.
    /// </summary>
    void BackButton () {
        if (PlayerPrefs.GetString ("OptionHUD").Equals ("PauseHUD")) {
            this.gameObject.SetActive (false);
            PauseHUD.SetActive (true);
            PlayerPrefs.SetString ("OptionHUD", " ");
        } else {
            this.gameObject.SetActive (false);
            MainMenuHUD.SetActive (true);
        }
    }
}
