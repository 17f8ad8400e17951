// Stand-in for the analytics service's Unity plugin (GoogleAnalytics): event hits are recorded, not sent.
using System.Collections.Generic;

/// <summary>The analytics tracker. Tests read TrackingStarted and Hits.</summary>
public static class GoogleAnalytics
{
	/// <summary>One event hit.</summary>
	public record Hit(string Category, string Action, string Label, int Value);

	public static bool TrackingStarted { get; private set; }
	public static List<Hit> Hits { get; } = new();

	public static void StartTracking() => TrackingStarted = true;

	/// <summary>Sends hits.</summary>
	public static class Client
	{
		public static void SendEventHit(string category, string action, string label, int value) =>
			Hits.Add(new Hit(category, action, label, value));
	}

	/// <summary>Test only: forgets everything.</summary>
	public static void Reset()
	{
		TrackingStarted = false;
		Hits.Clear();
	}
}
