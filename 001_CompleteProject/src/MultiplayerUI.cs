using UnityEngine;

/// <summary>
/// The multiplayer lobby. Instance is the lobby set in Awake; if none has woken, a bare one is
/// made on first access (it lives only until the next scene load).
/// </summary>
public class MultiplayerUI : MonoBehaviour {

	// The match is played by the AI rider on the player's bike.
	public bool multiplayerAI;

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
	}
}
