using UnityEngine;

/// <summary>
/// Game data for the scores service. Instance is created on first access and kept by
/// DontDestroyOnLoad.
/// </summary>
public class HCBRDataLoader : MonoBehaviour {

	private static HCBRDataLoader mInstance = null;
	public static HCBRDataLoader Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("HCBRDataLoader");
				mInstance = go.AddComponent<HCBRDataLoader>();
				DontDestroyOnLoad(go);
			}
			return mInstance;
		}
	}

	// Off-game ranks loaded so far.
	private long numScoresOffgameRanks;

	void Awake()
	{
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
	/// How many off-game ranks are loaded; 0 until loaded.
	/// </summary>
	public long GetNumScoresOffgameRanks()
	{
		return numScoresOffgameRanks;
	}
}
