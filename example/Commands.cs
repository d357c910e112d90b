/*
 * Turns one console line into an action on the scene and renders what a player would see as text.
 * Execute splits the verb from the rest of the line and dispatches it through UICamera, Input,
 * GUI, Application or Host. Most verbs then run about 0.1 s of frames so that handlers and tweens
 * have acted before Program prints View. Find resolves a name against Host.SceneObjects and
 * prefers objects that IsButton accepts. View walks each active ViewPanel through Collect, which
 * stops at nested panels and at buttons so that each item is printed once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// The start's command language, and what a player would see after each command: the active
/// panels with their label texts and buttons, and the debug captions drawn.
/// </summary>
public static class Commands
{
	/// <summary>
	/// Program prints this at the start, and Execute prints it for any unknown verb, so it has to
	/// list the same verbs as the switch below.
	/// </summary>
	public const string Help = "click NAME | press NAME SECONDS | key KEYCODE | type TEXT | adbuy SKU | wait SECONDS | offline | online | background | foreground | quit";

	/// <summary>Runs one command; false when the start should end.</summary>
	public static bool Execute(string line)
	{
		// The limit of 2 keeps everything after the verb as one argument, so "press Throttle 2"
		// gives the argument "Throttle 2". RemoveEmptyEntries makes a blank line yield no words at
		// all.
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		// A line that is empty or only spaces does nothing, and returning true keeps the loop
		// going.
		if (words.Length == 0) return true;
		// The trim removes any spaces still left at the front or end of the remainder.
		string arg = words.Length > 1 ? words[1].Trim() : "";
		// Only the verb is case-insensitive; the argument keeps its case because Find compares
		// names exactly.
		switch (words[0].ToLowerInvariant())
		{
			case "click":
				// A scene button is tried before a GUI caption, so a scene object that shares a
				// caption's name takes the click.
				GameObject button = Find(arg);
				if (button != null) UICamera.Click(button);
				else if (GUI.Captions.Contains(arg)) GUI.Click(arg);
				else Console.WriteLine("No button " + arg);
				// These frames let the click's handlers, and anything they start, run before the
				// view is printed.
				Host.Run(0.1f);
				break;
			case "press":
				string[] p = arg.Split(' ');
				// The last word is read as the hold time only when there are at least two words.
				// "press Throttle 2" holds Throttle for 2 s, while "press Throttle" holds it for
				// 0.1 s. A last word that is not a number gives 0 through Seconds, so "press Play
				// now" holds a button named "Play" for 0 s.
				float seconds = p.Length > 1 ? Seconds(p[p.Length - 1]) : 0.1f;
				string name = p.Length > 1 ? string.Join(" ", p.Take(p.Length - 1)) : arg;
				GameObject held = Find(name);
				KeyCode key;
				// A scene object is tried before a key name, so a button that shares its name with
				// a KeyCode is pressed instead of the key.
				if (held != null)
				{
					UICamera.Press(held, true);
					// The press stays down while these frames run, so per-frame handlers such as
					// PressHandler see a held press.
					Host.Run(seconds);
					UICamera.Press(held, false);
				}
				else if (Enum.TryParse(name, true, out key))
				{
					Input.SetKey(key, true);
					Host.Run(seconds);
					Input.SetKey(key, false);
				}
				else Console.WriteLine("No button or key " + name);
				Host.Run(0.1f);
				break;
			case "key":
				KeyCode code;
				if (Enum.TryParse(arg, true, out code))
				{
					// Down and up are set before any frame runs; the frames at the next step are
					// the first to follow the key.
					Input.SetKey(code, true);
					Input.SetKey(code, false);
				}
				else Console.WriteLine("No key " + arg);
				Host.Run(0.1f);
				break;
			case "type":
				// A tap on the name field first, when the selection is elsewhere.
				if (UICamera.selectedObject == null || UICamera.selectedObject.GetComponent<UIInput>() == null)
					UICamera.selectedObject = Host.SceneObjects().LastOrDefault(go => go.activeInHierarchy && go.GetComponent<UIInput>() != null);
				// The text comes from the raw line and not from arg, so spaces inside and after it
				// survive. Substring(5) drops the verb and one space: "type  Ann" types " Ann",
				// and a bare "type" types "". No frames run afterwards.
				string typed = line.TrimStart();
				UICamera.Type(typed.Length > 5 ? typed.Substring(5) : "");
				break;
			case "adbuy":
				if (InterstitialAd.LastShown != null) InterstitialAd.LastShown.Buy(arg);
				else Console.WriteLine("No interstitial shown");
				break;
			case "wait":
				// A missing or unreadable number gives Run(0).
				Host.Run(Seconds(arg));
				break;
			case "offline":
				// Only the reachability value changes here; scripts notice it at the frames that
				// later commands run.
				Application.internetReachability = NetworkReachability.NotReachable;
				break;
			case "online":
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			case "background":
				// The frames after the pause switch let pause and resume handlers run before the
				// view is printed.
				Host.SetPaused(true);
				Host.Run(0.1f);
				break;
			case "foreground":
				Host.SetPaused(false);
				Host.Run(0.1f);
				break;
			case "quit":
				// False makes Program leave its loop without printing another view.
				return false;
			default:
				Console.WriteLine(Help);
				break;
		}
		return true;
	}

	static float Seconds(string s)
	{
		float f;
		// The invariant culture makes "0.5" parse the same on every locale; text that does not
		// parse gives 0.
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
	}

	static bool IsButton(GameObject go)
	{
		// Find and Collect both use this test, so anything with one of these four components is
		// listed as [Name] and can be clicked or pressed.
		return go.GetComponent<UIButtonMessage>() != null || go.GetComponent<UIButton>() != null
			|| go.GetComponent<ClickHandler>() != null || go.GetComponent<PressHandler>() != null;
	}

	/// <summary>
	/// An active button by name; "Panel/Name" picks the one under that panel. Among several, the
	/// last placed wins (pop-ups are placed after what they cover).
	/// </summary>
	public static GameObject Find(string path)
	{
		// Only the first and last parts are used: "A/B/C" finds C under any ancestor named A, and
		// B is ignored.
		string[] parts = path.Split('/');
		string name = parts[parts.Length - 1];
		List<GameObject> found = Host.SceneObjects().Where(go => go.name == name && go.activeInHierarchy).ToList();
		if (parts.Length > 1)
			found = found.Where(go => Ancestors(go).Any(a => a.name == parts[0])).ToList();
		// Among the matches, the last button wins; if no match is a button, the last match wins;
		// if nothing matches, the result is null.
		return found.LastOrDefault(IsButton) ?? found.LastOrDefault();
	}

	static IEnumerable<GameObject> Ancestors(GameObject go)
	{
		// The walk starts at the parent, so the object's own name never counts as its panel.
		for (Transform t = go.transform.parent; t != null; t = t.parent) yield return t.gameObject;
	}

	/// <summary>Each active panel with its labels ("text") and buttons ([Name]).</summary>
	public static string View()
	{
		StringBuilder sb = new StringBuilder();
		// A panel nested inside another active panel gets a line of its own, because Collect skips
		// it below the top level.
		foreach (GameObject panel in Host.SceneObjects().Where(go => go.activeInHierarchy && go.GetComponent<ViewPanel>() != null).ToList())
		{
			List<string> items = new List<string>();
			Collect(panel, items, true);
			sb.AppendLine(panel.name + ": " + string.Join(" ", items));
		}
		// GUI captions come after all the panels, on a line of their own.
		if (GUI.Captions.Count > 0) sb.AppendLine("GUI: " + string.Join(" ", GUI.Captions.Select(c => "[" + c + "]")));
		return sb.ToString();
	}

	static void Collect(GameObject go, List<string> items, bool top)
	{
		// The top flag lets the panel itself be collected even though it carries ViewPanel; a
		// nested panel is left out here because it gets its own line.
		if (!go.activeInHierarchy || (!top && go.GetComponent<ViewPanel>() != null)) return;
		// A button is listed by name and its children are not visited, so a label inside a button
		// never shows as text.
		if (!top && IsButton(go))
		{
			items.Add("[" + go.name + "]");
			return;
		}
		UILabel label = go.GetComponent<UILabel>();
		// Labels that hold only whitespace are skipped; the others are printed as they are,
		// untrimmed.
		if (label != null && !string.IsNullOrEmpty(label.text.Trim())) items.Add("\"" + label.text + "\"");
		UnityEngine.UI.Text uiText = go.GetComponent<UnityEngine.UI.Text>();
		if (uiText != null && !string.IsNullOrEmpty(uiText.text.Trim())) items.Add("\"" + uiText.text + "\"");
		// Children are visited depth-first in transform order, which fixes the order of items on
		// the line.
		for (int i = 0; i < go.transform.childCount; i++) Collect(go.transform.GetChild(i).gameObject, items, false);
	}
}
