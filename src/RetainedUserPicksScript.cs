using UnityEngine;

/// <summary>
/// Choices that must outlive a scene load (the kind of race picked in the menu). Instance is
/// created on first access and kept by DontDestroyOnLoad, so it exists before any scene object
/// asks for it.
/// </summary>
public class RetainedUserPicksScript : KeptInstance<RetainedUserPicksScript> {

	public bool multiplayerGame;
	public bool googlePlayMultiplayer;
	public bool isMPGameStarted;

	/// <summary>
	/// Back to a single-player race.
	/// </summary>
	public void ResetMultiplayerData()
	{
		multiplayerGame = false;
		googlePlayMultiplayer = false;
		isMPGameStarted = false;
	}
}
