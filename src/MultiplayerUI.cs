using UnityEngine;

/// <summary>
/// The multiplayer lobby. Instance is the lobby set in Awake; if none has woken, a bare one is
/// made on first access (it lives only until the next scene load).
/// </summary>
public class MultiplayerUI : MonoBehaviour {

	// The match is played by the AI rider on the player's bike.
	public bool multiplayerAI;

	public LevelManager levelManager;
	public GameObject menuHUD;
	public UILabel messageLabel;
	public UILabel aiLabel;

	// The AI choice is saved, so the race scene loaded after the lobby still knows it.
	private const string multiplayerAIKey = "MultiplayerAI";

	private static MultiplayerUI mInstance = null;
	public static MultiplayerUI Instance
	{
		get
		{
			if (mInstance == null)
				mInstance = new GameObject("MultiplayerUI").AddComponent<MultiplayerUI>();
			return mInstance;
		}
	}

	void Awake()
	{
		mInstance = this;
		multiplayerAI = PlayerPrefs.GetInt(multiplayerAIKey, 0) == 1;
		ShowAIChoice();
	}

	void OnlineRace_Click()
	{
		PickRace(true);
		MultiplayerController.Instance.SignInAndStartMPGame();
	}

	void HostNearby_Click()
	{
		PickRace(false);
		NearByPlayerController.Instance.HostGame();
	}

	void JoinNearby_Click()
	{
		PickRace(false);
		NearByPlayerController.Instance.JoinGame();
	}

	void MultiplayerAI_Click()
	{
		multiplayerAI = !multiplayerAI;
		PlayerPrefs.SetInt(multiplayerAIKey, multiplayerAI ? 1 : 0);
		ShowAIChoice();
	}

	// Back to the main menu, leaving a room still waiting for players.
	void Back_Click()
	{
		RetainedUserPicksScript picks = RetainedUserPicksScript.Instance;
		if (picks.multiplayerGame && picks.googlePlayMultiplayer)
			MultiplayerController.Instance.LeaveGame();
		else if (picks.multiplayerGame)
			NearByPlayerController.Instance.LeaveGame();
		picks.ResetMultiplayerData();
		SetLobbyMessage(string.Empty);
		gameObject.SetActive(false);
		menuHUD.SetActive(true);
	}

	void PickRace(bool googlePlay)
	{
		RetainedUserPicksScript picks = RetainedUserPicksScript.Instance;
		picks.multiplayerGame = true;
		picks.googlePlayMultiplayer = googlePlay;
		picks.isMPGameStarted = false;
	}

	public void SetLobbyMessage(string text)
	{
		if (messageLabel != null)
			messageLabel.text = text;
	}

	// Every player is in: the race level loads.
	public void MatchReady()
	{
		SetLobbyMessage("Starting the race...");
		levelManager.MultiplayerStart();
	}

	void ShowAIChoice()
	{
		if (aiLabel != null)
			aiLabel.text = multiplayerAI ? "AI rider: ON" : "AI rider: OFF";
	}
}
