/*
 * Tests the level generator, the auto-test bookkeeping, the save system and the score rules.
 * Generate seeds UnityEngine.Random, sets the segment count and builds a level directly.
 * StartAutoTestRace and NextRace instead drive whole races through Play and Scene. Most tests then
 * read static state on LevelGen and AIPlayer.currTest. That state is static and outlives each
 * test, so tests that depend on it reset it first (currTest, levelToGenerate, LevelGen.height).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level generator and the auto-test's judgement, the save data, the score rules.</summary>
public class GeneratorTests
{
	/// <summary>
	/// Seeds first so the generator's draws depend only on the seed given; numSegments is static
	/// and keeps this value after the call.
	/// </summary>
	static void Generate(int seed, int segments = 10)
	{
		UnityEngine.Random.InitState(seed);
		LevelGen.numSegments = segments;
		LevelGen.Generate();
		LevelGen.ReCalc();
	}

	// What GameManagerScript does at each race start of the auto-test.
	static void NextRace()
	{
		Scene.GameManager.SendMessage("SettingLevelAccordingToWorld");
		Host.Frame();
	}

	/// <summary>
	/// currTest and levelToGenerate are static and carry over from earlier tests in the same
	/// process, so both are reset before the game starts.
	/// </summary>
	static void StartAutoTestRace()
	{
		AIPlayer.currTest = new AIPlayer.CurrentTestData();
		LevelGen.levelToGenerate = 0;
		Play.Start(Scene.AutoTestOption);
		Play.PastNamePrompt();
		Play.Do("click Play", "wait 1", "click Level_01_Btn", "click LevelUnlockedHUD/Play", "wait 2");
	}

	[Fact]
	public void AutoTestRiderPlaysEachGeneratedLevelMaxTestsTimes()
	{
		StartAutoTestRace();
		string info = LevelGen.autoTestInfoStr;
		Play.Do("click Close", "wait 20", "click Close", "wait 20");
		// Only the line added during this test is matched: level number, pass percent, air time,
		// intensity, average time, as in the worked row at the boundary test below; intensity may
		// print with a decimal point or exponent.
		Assert.Matches(@"^1,\d+%,\d\d:\d\d:\d\d,[\d.E-]+,\d\d:\d\d:\d\d\n$", LevelGen.autoTestInfoStr.Substring(info.Length));
		Assert.Equal(2, LevelGen.levelToGenerate);
		Assert.NotNull(Resources.Load("Worlds/Gen/Gen/Level2"));
		Assert.NotNull(GameObject.Find("Level2(Clone)"));
		Assert.True(File.Exists("Assets/Resources/Worlds/Gen/Gen/Level2.prefab"));
		Assert.Equal(1, AIPlayer.currTest.testCounter);
	}

	[Fact]
	public void StuckRiderRaisesThrottleThenLoses()
	{
		StartAutoTestRace();
		Scene.Motor.acceleration = 0;
		AIPlayer tester = Scene.AutoTester;
		Play.Do("click Close", "wait 9");
		Assert.Equal(4, tester._AiParams._ThrottleLevel);
		// Standing on both wheels is no air time.
		Assert.Equal(0, tester.evalPlay.totalAirTime);
		Play.Do("wait 3");
		// The stuck race counts as the second test of the level with no finish, and a fresh
		// AIPlayer replaces the old one for the next race.
		Assert.Equal((2, 0), (AIPlayer.currTest.testCounter, AIPlayer.currTest.levelCompletedCount));
		Assert.NotSame(tester, Scene.AutoTester);
	}

	[Fact]
	public void PassPercentJudgesEachLevelAtItsBoundary()
	{
		AIPlayer.currTest = new AIPlayer.CurrentTestData();
		LevelGen.levelToGenerate = 0;
		Play.Start(Scene.AutoTestOption);
		string info = LevelGen.autoTestInfoStr;

		Scene.AutoTester._AiParams.levelPassPercent = 50;

		// Two NextRace calls on one level keep the same level object; only the third judges the
		// level.
		NextRace();
		GameObject first = LevelGen.obj;
		NextRace();
		Assert.Same(first, LevelGen.obj);

		// 0 of 2 races finished: the level fails, is made again under the same number.
		NextRace();
		Assert.Equal(1, LevelGen.levelToGenerate);
		Assert.NotSame(first, LevelGen.obj);
		Assert.Equal(info, LevelGen.autoTestInfoStr);

		// 1 of 2 finished is 50%, just enough for a pass percent of 50.
		NextRace();
		// The figures are set by hand, not raced, so the following NextRace judges 1 finish out of
		// 2 races.
		AIPlayer.currTest.levelCompletedCount = 1;
		AIPlayer.currTest.avgTime = 40;
		AIPlayer.currTest.totalAirTime = 10;
		AIPlayer.currTest.intensity = 3;
		NextRace();
		Assert.Equal(info + "1,50%,00:10:00,3,00:40:00\n", LevelGen.autoTestInfoStr);
		Assert.Equal(2, LevelGen.levelToGenerate);

		// The next level's figures are its own.
		NextRace();
		AIPlayer.currTest.levelCompletedCount = 1;
		AIPlayer.currTest.avgTime += 20;
		AIPlayer.currTest.totalAirTime += 4;
		AIPlayer.currTest.intensity += 1;
		// The totals only grow (average time 40 to 60, air time 10 to 14, intensity 3 to 4), yet
		// the row logs 20, 4 and 1, so each row holds the change since the previous level.
		NextRace();
		Assert.Equal(info + "1,50%,00:10:00,3,00:40:00\n2,50%,00:04:00,1,00:20:00\n", LevelGen.autoTestInfoStr);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WaveStaysWithinItsAmplitudes()
	{
		for (int seed = 1; seed <= 30; seed++)
		{
			UnityEngine.Random.InitState(seed);
			LevelGen.SetWave();
			float bound = 0;
			for (int i = 0; i < LevelGen.waveComplexity; i++)
			{
				Assert.InRange(LevelGen.f[i], LevelGen.frequencyMin, LevelGen.frequencyMax);
				Assert.InRange(Math.Abs(LevelGen.amplitude[i]), 0, LevelGen.height / LevelGen.f[i]);
				bound += Math.Abs(LevelGen.amplitude[i]);
			}
			// Each |amplitude| is at most height / f and f is at least frequencyMin, so their sum
			// is at most waveComplexity * height / frequencyMin.
			Assert.True(bound <= LevelGen.waveComplexity * LevelGen.height / LevelGen.frequencyMin);
			// The wave never strays further from zero than the sum of its amplitude magnitudes;
			// 1e-4 allows for float rounding.
			for (float x = 0; x < 200; x += 0.5f)
				Assert.InRange(Math.Abs(LevelGen.GetHeightFromWaveAt(x)), 0, bound + 1e-4f);
		}
	}

	[Fact]
	public void GeneratedGroundIsContinuousAndEndsAtTheFinish()
	{
		Play.Start();
		for (int seed = 1; seed <= 10; seed++)
		{
			Generate(seed);
			// Ground may stand up to 1.5 beyond the wave's largest swing around the level's base
			// height.
			float bound = LevelGen.amplitude.Sum(a => Math.Abs(a)) + 1.5f;
			// Each segment once, in order.
			List<EasyHill2DNode> nodes = LevelGen.hillNodes;
			// With 10 segments the level holds 16 nodes: six more than numSegments.
			Assert.Equal(LevelGen.numSegments + 6, nodes.Count);
			for (int i = 0; i < nodes.Count; i++)
			{
				foreach (Vector3 v in nodes[i].groundVertices)
					Assert.InRange(v.y - LevelGen.heightOfWholeLevel, -bound, bound);
				// A segment's first ground vertex must meet the previous segment's last one within
				// 1e-3.
				if (i > 0)
					Assert.True((nodes[i - 1].groundVertices.Last() - nodes[i].groundVertices[0]).magnitude < 1e-3f, "gap before segment " + i);
			}
			Vector3 end = nodes.Last().groundVertices.Last();
			Vector3 finish = LevelGen.obj.transform.FindChild("EndCollider").position;
			// The finish lies within the last three segment lengths before the ground ends, and
			// above that end.
			Assert.InRange(finish.x, end.x - 3 * LevelGen.lenOfSegment, end.x);
			Assert.True(finish.y > end.y);
		}
	}

	[Fact]
	public void PickupWalkFindsGroundUnderEveryStep()
	{
		Play.Start();
		// Zero segments is the edge case: the walk still has to find ground.
		foreach (int segments in new[] { 0, 10 })
		{
			Generate(7, segments);
			LevelGen.PickupGen();
			float top = LevelGen.hillNodes.Max(n => n.groundVertices.Max(v => v.y)) + 1;
			for (float x = LevelGen.hillNodes[3].physicsVertices[0].x + 3; x < LevelGen.lastX; x += 3)
			{
				float wave = LevelGen.GetHeightFromWaveAt(x) + LevelGen.heightOfWholeLevel + 3;
				// At each 3-unit step the terrain height is at least the wave plus base height
				// plus 3, and at most that or 1 above the highest ground vertex, whichever is
				// larger.
				Assert.InRange(LevelGen.GetHeightFromTerrainAt(x), wave, Math.Max(wave, top));
			}
		}
		// A flat level: every step at the same height.
		float height = LevelGen.height;
		// height is static, so the finally block restores it even when generation throws, leaving
		// later tests unaffected.
		LevelGen.height = 0;
		try
		{
			Generate(7);
			LevelGen.PickupGen();
		}
		finally { LevelGen.height = height; }
		Assert.Empty(Host.Errors);
	}

	[Serializable]
	public class ForeignSave : SaveClassBase { public int value = 3; }

	[Fact]
	public void SaveSystemKeepsPathDataAndRefusesForeignTypes()
	{
		Play.Start();
		var pp = SaveClassBase.EPathPref.persistentDataPath;
		var saves = new SaveSystem<AIPlayer.PathSaveData>();
		var data = new AIPlayer.PathSaveData { timeToFinish = 42.5f, pathData = new Dictionary<int, AIPlayer.PathData>
			{ { 0, new AIPlayer.PathData { posx = 1, posy = 2, rotation = 30, velx = 4, vely = -1 } } } };
		Assert.True(saves.Save(data, "path", pp));
		Assert.True(saves.DoesSaveGameExist(pp, "path"));
		AIPlayer.PathSaveData back = saves.Load<AIPlayer.PathSaveData>("path", pp);
		Assert.Equal(42.5f, back.timeToFinish);
		AIPlayer.PathData p = back.pathData[0];
		Assert.Equal((1f, 2f, 30f, 4f, -1f), (p.posx, p.posy, p.rotation, p.velx, p.vely));
		Assert.True(saves.DeleteSaveGame(pp, "path"));
		Assert.False(saves.DoesSaveGameExist(pp, "path"));
		Assert.Null(saves.Load<AIPlayer.PathSaveData>("path", pp));

		Assert.True(new SaveSystem<ForeignSave>().Save(new ForeignSave(), "foreign", pp));
		// A file written as ForeignSave loads as null through SaveSystem<SaveClassBase>.
		Assert.Null(new SaveSystem<SaveClassBase>().Load<SaveClassBase>("foreign", pp));

		// Save replaces the file's contents and Append adds to them, so "a," then "b" gives "a,b".
		SaveClassBase.SaveStringToTextFile("stats.txt", "a,", pp);
		SaveClassBase.AppendStringToTextFile("stats.txt", "b", pp);
		Assert.Equal("a,b", File.ReadAllText(Path.Combine(Application.persistentDataPath, "stats.txt")));
	}

	[Fact]
	public void ScoreKeeperKeepsTheBestLapAndBestStar()
	{
		Play.Start();
		ScoreKeeper score = Scene.Score;
		score.SetBestLap(5, 40);
		score.SetBestLap(5, 50);
		// A slower lap (50 after 40) is ignored and a faster one (35) replaces it; for stars the
		// higher count (2 over 1) is kept.
		Assert.Equal(40, score.GetBestLap(5));
		score.SetBestLap(5, 35);
		Assert.Equal(35, score.GetBestLap(5));

		score.SetBestStar(5, 2);
		score.SetBestStar(5, 1);
		Assert.Equal(2, score.GetBestStar(5));
	}

	// Level 1 (par 30 s, 25 coins), two places clear: position 1 is 50 points, 2 is 25, 3 is 0; time up to 30,
	// falling to 0 at 45 s; coins 0 below 12.5, rising to 20 at 25; every whole 30 points is a star.
	[Theory]
	[InlineData(1, 30f, 25, 3)]
	[InlineData(1, 35.1f, 25, 2)]
	[InlineData(1, 45f, 12, 1)]
	[InlineData(1, 60f, 19, 2)]
	public void StarRewardCountsWholeStars(int position, float time, int coins, int stars)
	{
		Play.Start();
		Assert.Equal(2, AIManager.pInstance.minimumPositionToClear);
		// For example, position 1 in 30 s with 25 coins gives 50 + 30 + 20 = 100, three whole
		// stars; 45 s with 12 coins gives 50 + 0 + 0 = 50, one star.
		Assert.Equal(stars, Scene.Score.CalculateStarReward(1, position, time, coins));
	}
}
