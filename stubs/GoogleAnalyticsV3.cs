// Stand-in for the Google Analytics V3 plugin (no network on this machine): prints and keeps each hit.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	/// <summary>Every screen logged, in order.</summary>
	public List<string> Screens = new List<string>();
	/// <summary>Every event logged, in order, as "category/action/label/value".</summary>
	public List<string> Events = new List<string>();

	public void LogScreen (string title)
	{
		Screens.Add(title);
		Console.WriteLine("[GA] screen: " + title);
	}

	public void LogEvent (string eventCategory, string eventAction, string eventLabel, long value)
	{
		string hit = eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value;
		Events.Add(hit);
		Console.WriteLine("[GA] event: " + hit);
	}
}
