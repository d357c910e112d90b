/*
 * Hooks a reward-video success handler while the panel is active: on enable it adds LevelManager's
 * VideoSuccess or BikeExtremeScript's Get_Free_Coins_Success to AdmobInterstitialManager's
 * RewardVideoSuccess event, chosen by SelectedWindow, and on disable it removes that same handler.
 */
using UnityEngine;

public class LevelLockedPanelScript : MonoBehaviour {

	// Use this for initialization

	public string SelectedWindow = string.Empty;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable() {

        if (SelectedWindow == "LevelLockedPay") {
            if (AdmobInterstitialManager.pInstance != null) {
                AdmobInterstitialManager.pInstance.RewardVideoSuccess += LevelManager.pInstance.VideoSuccess;
            }
       }

        if (SelectedWindow == "GetFreeCoins") {
            if (AdmobInterstitialManager.pInstance != null) {
                AdmobInterstitialManager.pInstance.RewardVideoSuccess += BikeExtremeScript.pInstance.Get_Free_Coins_Success;
            }
        }
	}

	/// <summary>
	/// Removal mirrors OnEnable, so it detaches the added handler only if SelectedWindow is
	/// unchanged since enabling.
	/// </summary>
	void OnDisable() {


        if (SelectedWindow == "LevelLockedPay") {
            if (AdmobInterstitialManager.pInstance != null) {
                AdmobInterstitialManager.pInstance.RewardVideoSuccess -= LevelManager.pInstance.VideoSuccess;
            }
        }

        if (SelectedWindow == "GetFreeCoins") {
            if (AdmobInterstitialManager.pInstance != null) {
                AdmobInterstitialManager.pInstance.RewardVideoSuccess -= BikeExtremeScript.pInstance.Get_Free_Coins_Success;
            }
        }
	}
}
