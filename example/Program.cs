using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does Unity's part. It registers the scene and the assets, loads the scene and runs
/// frames, reading one command a line (see Commands.Help). Frames keep pace with the clock and
/// go on between commands; with --fast they run only as the commands ask.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		bool fast = args.Contains("--fast");
		// Unset, the score server is asked on this machine, at the port the README gives it.
		Environment.SetEnvironmentVariable("SCORE_SERVER_ADDRESS", Environment.GetEnvironmentVariable("SCORE_SERVER_ADDRESS") ?? "http://127.0.0.1:5081/");
		Scene.Register(args);
		Host.RealTime = !fast;
		Host.LoadScene(0);
		Host.Run(0.1f);
		Console.WriteLine(Commands.Help);
		Console.Write(Commands.View());

		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		while (!lines.IsCompleted)
		{
			string line;
			if (fast ? lines.TryTake(out line, Timeout.Infinite) : lines.TryTake(out line))
			{
				Console.WriteLine("> " + line);
				if (!Commands.Execute(line)) break;
				Console.Write(Commands.View());
			}
			else if (!fast) Host.Frame();
		}
		return 0;
	}
}
