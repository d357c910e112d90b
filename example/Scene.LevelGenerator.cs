using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The level generator's assets (the level base "PfLevelGenBaseA" and the hill segment "EasyHill2DSegment") and,
/// with the start's --autotest option, the auto-test rider "PfAIPlayer" that a developer places in the scene:
/// it drives Bigfoot through generated levels and GameManagerScript keeps the pass stats in LevelGen.autoTestInfoStr.
/// </summary>
public static partial class Scene
{
	public const string AutoTestOption = "--autotest";
	public static AIPlayer AutoTester;

	static bool AutoTest { get { return Options.Contains(AutoTestOption); } }

	static partial void LevelGeneratorAssets()
	{
		// LevelGen.Save writes under "Assets/Resources/" of the working folder: keep that out of the repository.
		if (AutoTest) Directory.SetCurrentDirectory(Application.dataPath);

		Host.RegisterAsset("PfLevelGenBaseA", () =>
		{
			GameObject level = Build.Obj("PfLevelGenBaseA");
			level.tag = "Ground";
			Build.Obj("CoinHolder", level);
			GameObject end = Build.Obj("EndCollider", level);
			end.tag = "Finish";
			BoxCollider2D box = end.Add<BoxCollider2D>();
			box.isTrigger = true;
			box.size = new Vector2(1, 30);
			return level;
		});

		// A flat segment, lenOfSegment (10) long, on the Ground layer; LevelGen gives each copy its curve.
		Host.RegisterAsset("EasyHill2DSegment", () =>
		{
			GameObject segment = Build.Obj("EasyHill2DSegment");
			segment.layer = LayerMask.NameToLayer("Ground");
			EasyHill2DNode node = segment.Add<EasyHill2DNode>();
			node.p2 = new Vector3(3.333f, 0, 0);
			node.p3 = new Vector3(6.666f, 0, 0);
			node.p4 = new Vector3(10, 0, 0);
			segment.Add<EdgeCollider2D>();
			Build.Obj("EasyHill2DDeko", segment).Add<EasyHill2DNode>().segmentHeight = 1;
			return segment;
		});
	}

	static partial void LevelGenerator()
	{
		if (!AutoTest) return;
		// The start (GameManager), above the highest ground a generated level can have (|wave| <= 20).
		GameManager.transform.position = new Vector3(3, LevelGen.heightOfWholeLevel + 21, 0);
		GameObject tester = Build.Obj("PfAIPlayer");
		AutoTester = tester.Add<AIPlayer>();
		AutoTester._AutoTestEnable = true;
		AutoTester._AiParams.maxTests = 2;
		tester.Add<AutoTestInfo>();
	}
}

/// <summary>What the level generator's editor panel shows: LevelGen.autoTestInfoStr, printed when it changes.</summary>
public class AutoTestInfo : MonoBehaviour
{
	static string shown = LevelGen.autoTestInfoStr;

	void Update()
	{
		if (LevelGen.autoTestInfoStr == shown) return;
		shown = LevelGen.autoTestInfoStr;
		Console.WriteLine("Auto-test results:\n" + shown);
	}
}
