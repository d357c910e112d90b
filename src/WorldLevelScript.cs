/*
 * Opens the level panel for the world stored in PlayerPrefs under worldName by activating one
 * child, and returns to world selection on Escape.
 */
using UnityEngine;

public class WorldLevelScript : MonoBehaviour {

	public GameObject SelectWorldHUD;


	void Start () {
	
	}
	
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			SelectWorldHUD.SetActive(true);
			gameObject.SetActive(false);
		}
	}
	void OnEnable()
	{
		// Child order does not follow world numbers: World5 is child 0, World3 child 1, World1
		// child 2 and World2 child 3, then World4, World6 and World7 in order. An unset or unknown
		// name activates no child.
		if(PlayerPrefs.GetString("worldName").Equals ("World5"))
		{
			
			transform.GetChild(0).gameObject.SetActive(true);
		}
		else if(PlayerPrefs.GetString("worldName").Equals ("World3"))
		{
			transform.GetChild(1).gameObject.SetActive(true);
		}
		else if(PlayerPrefs.GetString("worldName").Equals ("World1"))
		{
			transform.GetChild(2).gameObject.SetActive(true);
		}
		else if(PlayerPrefs.GetString("worldName").Equals ("World2"))
		{
			transform.GetChild(3).gameObject.SetActive(true);
		}
		else if(PlayerPrefs.GetString("worldName").Equals ("World4"))
		{
			transform.GetChild(4).gameObject.SetActive(true);
		}
		else if(PlayerPrefs.GetString("worldName").Equals ("World6"))
		{
			transform.GetChild(5).gameObject.SetActive(true);
		}
		else if(PlayerPrefs.GetString("worldName").Equals ("World7"))
		{
			transform.GetChild(6).gameObject.SetActive(true);
		}
	}
}
