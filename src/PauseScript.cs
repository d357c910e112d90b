/*
 * Pause panel that mutes audio while it is shown, if sound is on, and leads to the options screen,
 * back to play, or to a scene reload.
 */
using UnityEngine;

public class PauseScript : MonoBehaviour {

    public GameObject GamePlayHUD;
    public GameObject OptionHUD;

    public CarController2D MotorRef;

    public AudioSource _AudioSource;

    void Start () {
	
    }

    void OnEnable () {
        if ((PlayerPrefs.GetString ("Sound").Equals ("ON") || PlayerPrefs.GetString ("Sound").Equals (string.Empty)))
        {
            _AudioSource.mute = true;
        }

    }
    
    void OnDisable () {
        if ((PlayerPrefs.GetString ("Sound").Equals ("ON") || PlayerPrefs.GetString ("Sound").Equals (string.Empty)))
        {
            // The null check covers OnDisable running after the audio source has already been
            // destroyed.
            if(_AudioSource!=null)
            {
                _AudioSource.mute = false;

            }
        }
    }

    void OptionHUDAActive () {
        // Marks where the options screen came from, so its back action returns here.
        PlayerPrefs.SetString ("OptionHUD", "PauseHUD");
        this.gameObject.SetActive (false);
        OptionHUD.SetActive (true);
        
    }

    void ContinueButtonClick () {
        this.gameObject.SetActive (false);
        GamePlayHUD.SetActive (true);
        // timeScale is restored first because the Running state is set by a 0.01-second Invoke,
        // which uses scaled time and would not fire while timeScale is 0.
        Time.timeScale = 1;
        Invoke("ChangeGameState",0.01f);
        CheckToFinish.LevelCompleteFlag = true;
    }

    void ChangeGameState () {
        MotorRef.playerState = CarController2D.PlayerStates.Running;
    }

    void MainButtonOnPauseHUD () {
        // Reloads with normal time, because the timeScale of 0 set when pausing is global and
        // would carry over into the reloaded scene.
        Time.timeScale = 1;
        Application.LoadLevel (Application.loadedLevel);
    }
}
