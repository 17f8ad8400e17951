// Stand-in for the ads service's Unity SDK (UnityEngine.Advertisements): always ready; shown ads are recorded and end Finished.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	/// <summary>How a shown ad ended.</summary>
	public enum ShowResult { Finished, Skipped, Failed }

	/// <summary>Options for one ad.</summary>
	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	/// <summary>The ads service. Tests read Shown.</summary>
	public static class Advertisement
	{
		public static bool isSupported => true;
		public static bool allowPrecache { get; set; }

		/// <summary>The zone of every ad shown, in order.</summary>
		public static List<string> Shown { get; } = new();

		public static void Initialize(string gameId, bool testMode) { }

		public static bool isReady(string zone) => true;

		public static void Show(string zone) => Show(zone, null);

		public static void Show(string zone, ShowOptions options)
		{
			Shown.Add(zone);
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}

		/// <summary>Test only: forgets everything.</summary>
		public static void Reset()
		{
			allowPrecache = false;
			Shown.Clear();
		}
	}
}
