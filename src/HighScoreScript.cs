/*
 * High score screen that hides itself and shows the menu HUD when Escape is pressed.
 */
using UnityEngine;

public class HighScoreScript : MonoBehaviour {

    public GameObject MenuHUD;

	void Start () {

	}
	
	void Update () {
	 if(Input.GetKeyDown(KeyCode.Escape)){
        this.gameObject.SetActive(false);
        MenuHUD.SetActive(true);
     }
	}

}
