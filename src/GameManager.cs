/*
 * Declares only a game state enum; Start and Update are empty.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// None follows Dead and so gets the value 4.
	/// </summary>
	public enum GameState
	{
		Running =0,
		Ready =1,
		Pause =2,
		Dead =3,
		None
	}
}
