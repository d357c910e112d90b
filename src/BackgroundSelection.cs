using UnityEngine;

/// <summary>
/// One background per world; only the current world's one is shown.
/// </summary>
public class BackgroundSelection : MonoBehaviour {

	// World1 first, World7 last.
	public GameObject[] backgrounds;

	/// <summary>
	/// Shows the background of PlayerPrefs "worldName" ("World1".."World7") and hides the others.
	/// A name that is not a known world (the multiplayer track) gets the first background.
	/// </summary>
	public void BackGroundSelection()
	{
		string worldName = PlayerPrefs.GetString("worldName");
		int index = 0;
		int worldNum;
		if (worldName.StartsWith("World") && int.TryParse(worldName.Substring(5), out worldNum)
		    && worldNum >= 1 && worldNum <= backgrounds.Length)
		{
			index = worldNum - 1;
		}

		for (int i = 0; i < backgrounds.Length; i++)
			backgrounds[i].SetActive(i == index);
	}
}
