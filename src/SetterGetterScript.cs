/*
 * Holds a world name and a level number string behind properties, reachable through a static
 * reference that stays null until Start runs.
 */
using UnityEngine;

public class SetterGetterScript : MonoBehaviour {

	public static SetterGetterScript settergetterInstance;
	public string worldName;
	public string levelNumber;
	// Use this for initialization
	void Start () {
		settergetterInstance = this;
	}

	public string WorldName
	{
		get {
			return worldName;
		}
		set{ worldName = value;}
	}
	public string LevelName
	{
		get {
			return levelNumber;
		}
		set{ levelNumber = value;}
	}
}
