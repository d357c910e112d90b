using UnityEngine;

/// <summary>
/// Choices that must outlive a scene load (the kind of race picked in the menu). Instance is
/// created on first access and kept by DontDestroyOnLoad, so it exists before any scene object
/// asks for it.
/// </summary>
public class RetainedUserPicksScript : MonoBehaviour {

	public bool multiplayerGame;
	public bool googlePlayMultiplayer;
	public bool isMPGameStarted;

	private static RetainedUserPicksScript mInstance = null;
	public static RetainedUserPicksScript Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("RetainedUserPicks");
				mInstance = go.AddComponent<RetainedUserPicksScript>();
				DontDestroyOnLoad(go);
			}
			return mInstance;
		}
	}

	void Awake()
	{
		// A copy placed in a scene becomes the instance if none exists yet; a later copy is
		// dropped so the kept picks are never replaced by fresh ones.
		if (mInstance == null)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (mInstance != this)
		{
			Destroy(gameObject);
		}
	}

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
