// Stand-in for the Google Analytics V4 plugin (GoogleAnalyticsV4 component): plain, prints and remembers
// the events and screens it is given.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static readonly List<(string category, string action, string label, long value)> Events = new List<(string, string, string, long)>();
	public static readonly List<string> Screens = new List<string>();

	public string bundleVersion;

	public void LogEvent(string category, string action, string label, long value)
	{
		Console.WriteLine("[Analytics] event: " + category + " / " + action + " / " + label + " / " + value);
		Events.Add((category, action, label, value));
	}

	public void LogScreen(string title)
	{
		Console.WriteLine("[Analytics] screen: " + title);
		Screens.Add(title);
	}
}
