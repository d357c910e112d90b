using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Game data for the scores service, and the join that hands each of its ranking answers to the
/// ranking screen. Instance is created on first access and kept by DontDestroyOnLoad.
/// </summary>
public class HCBRDataLoader : KeptInstance<HCBRDataLoader> {

	// Off-game ranks loaded so far.
	private long numScoresOffgameRanks;
	// The scores service this listens to; each scene brings its own.
	private VMSocialApiManager joined;

	protected override void Awake()
	{
		base.Awake();
		Join();
	}

	void OnLevelWasLoaded(int level)
	{
		Join();
	}

	private void Join()
	{
		if (Instance != this || VMSocialApiManager.Instance == null || VMSocialApiManager.Instance == joined)
			return;
		joined = VMSocialApiManager.Instance;
		joined.OnRankingsAvailable += OnRankingsAvailable;
	}

	// The answer counts the ranks of each level asked for.
	private void OnRankingsAvailable(Dictionary<string, int> levels)
	{
		numScoresOffgameRanks = 0;
		foreach (int count in levels.Values)
			numScoresOffgameRanks += count;
		if (RankingScript.pInstance != null)
			RankingScript.pInstance.OnRankingsAvailable(levels);
	}

	/// <summary>
	/// How many off-game ranks are loaded; 0 until loaded.
	/// </summary>
	public long GetNumScoresOffgameRanks()
	{
		return numScoresOffgameRanks;
	}
}
