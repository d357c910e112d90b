/*
 * Main menu. On first run it asks for a player name. Escape closes the language panel or toggles
 * the exit prompt, and the language button toggles the language panel. SaveName and Cancel both
 * set the first-run key to 5, so the prompt is not shown again.
 */
using UnityEngine;
using System.Diagnostics;
using SmartLocalization;

public class MenuScript : MonoBehaviour
{
    public GameObject exit_HUD;
    public GameObject playerName_HUD;
    public GameObject languageButton;
    public GameObject LanguagePanel;
    public GameObject TransparentBG;
    public GameObject rateGame;
    public UIInput chat;

    public UILabel enterName;

    private string firstRunKey = "firstRun";
    private string playerNameKey = "name";
    
    public void Start()
    {
        // Any stored value other than 0 skips the prompt. The input is pre-filled with the saved
        // name, or with the placeholder text.
        if( PlayerPrefs.GetInt( firstRunKey, 0 ) == 0 ) {
            playerName_HUD.SetActive(true);
            chat.label.text = PlayerPrefs.GetString(playerNameKey,"Enter Your Name");
			// Gives the name input focus.
			UICamera.selectedObject = chat.gameObject;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown (KeyCode.Escape)) {

            // Escape does nothing while the name prompt is open.
            if(playerName_HUD.activeSelf)
                return;

            if(LanguagePanel.activeSelf){
                TransparentBG.SetActive(false);
                LanguagePanel.SetActive(false);
            }else if (!exit_HUD.activeSelf) {
                exit_HUD.SetActive(true);
            } else {
                exit_HUD.SetActive(false);
            }
        }     
    }

    void OnEnable(){
        languageButton.SetActive(true);
    }
    
    void OnDisable(){
        // The null check covers a button that Unity has already destroyed.
        if(languageButton !=null){
            languageButton.SetActive(false);
        }
    }
    
   void ExitGame () {
        // In a build the process is killed outright; in the editor nothing happens.
        if( !Application.isEditor )
            Process.GetCurrentProcess().Kill();
    }

    void CancelExit () {
        exit_HUD.SetActive(false);
    }
    
     void SaveName () {
         
         // Rejects null, empty, a single space or the placeholder text; any other text is saved
         // exactly as typed.
         if(chat.label.text == null || chat.label.text.Equals(" ") || chat.label.text.Equals(string.Empty) || chat.label.text.Equals("Enter Your Name")){
            Prime31.EtceteraAndroid.showToast("Please enter your name...",true);
            return;
        }
        
        UnityEngine.Debug.Log(chat.label.text);

        PlayerPrefs.SetString(playerNameKey,chat.label.text);
        PlayerPrefs.SetInt(firstRunKey,5);
        playerName_HUD.SetActive(false);
        Prime31.EtceteraAndroid.showToast("Welcome " + chat.label.text + "!",true);
    }
    
     void Cancel () {
        
        UnityEngine.Debug.Log("Cancel!");
        PlayerPrefs.SetInt(firstRunKey,5);
        playerName_HUD.SetActive(false);
    }



    public void LanguageButton () {
        if(LanguagePanel.activeSelf){             
            TransparentBG.SetActive(false);
            LanguagePanel.SetActive(false);
        }else if(!LanguagePanel.activeSelf && !exit_HUD.activeSelf && !LanguagePanel.activeSelf){
            TransparentBG.SetActive(true);
            LanguagePanel.SetActive(true);
        }
    }

}
