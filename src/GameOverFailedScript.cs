using UnityEngine;

public class GameOverFailedScript : MonoBehaviour {
	
	public GameObject levelAlreadyCleared;
	public GameObject levelNotCleared;
	public UILabel playerPositionLabel;
	
	/// <summary>
	/// Shows the cleared panel for a level below the unlocked one, else the not-cleared panel, and
	/// writes the player's finishing position. The position is left as it is when no object has
	/// the Player tag. The player object must carry CarController2D, or the GetComponent
	/// call fails.
	/// </summary>
	public void AssignData()
	{
		
		int currentLevel = PlayerPrefs.GetInt("CurrentLvl");
		int unlockedLevel = PlayerPrefs.GetInt("UnlockedLevel");
		
		levelAlreadyCleared.SetActive(currentLevel < unlockedLevel);
		levelNotCleared.SetActive(currentLevel >= unlockedLevel);
		
		GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
		if(playerObj != null)
		{
			if(playerObj.GetComponent<CarController2D>().playerState == CarController2D.PlayerStates.LevelFinish)
			{
				playerPositionLabel.text = "You Finished";
                // The English text is set first so the locale call can translate it from the
                // label; the position is appended afterwards so the number stays untranslated,
                // e.g. "You Finished 2!".
                SmartLocalization.Selected_locale.pInstance.OnValueChangeLocale(playerPositionLabel);

				playerPositionLabel.text = playerPositionLabel.text + " " + AIManager.pInstance.GetPosition() + "!";
			}
			else
			{
				// Cleared when the player has not finished, so no stale position from an earlier
				// run is shown.
				playerPositionLabel.text = string.Empty;
			}
			
		}
	}
	
}
