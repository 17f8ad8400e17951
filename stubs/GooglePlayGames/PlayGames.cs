// Stand-in for the sign-in and achievements plugin (GooglePlayGames) and the engine's Social it plugs into.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>The player on this device.</summary>
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	/// <summary>A service that Social forwards to.</summary>
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string id, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}
}

namespace UnityEngine
{
	/// <summary>Forwards to the active platform; with none active, nothing signs in or is reported.</summary>
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }

		static ISocialPlatform Platform => Active ?? None.Instance;

		public static ILocalUser localUser => Platform.localUser;
		public static void ReportProgress(string id, double progress, Action<bool> callback) => Platform.ReportProgress(id, progress, callback);
		public static void ShowAchievementsUI() => Platform.ShowAchievementsUI();

		sealed class None : ISocialPlatform, ILocalUser
		{
			public static readonly None Instance = new();
			public ILocalUser localUser => this;
			public bool authenticated => false;
			public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
			public void ReportProgress(string id, double progress, Action<bool> callback) => callback?.Invoke(false);
			public void ShowAchievementsUI() { }
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	/// <summary>The plugin's settings; the game uses the defaults.</summary>
	public class PlayGamesClientConfiguration
	{
		/// <summary>Builds a configuration.</summary>
		public class Builder
		{
			public PlayGamesClientConfiguration Build() => new();
		}
	}
}

namespace GooglePlayGames
{
	/// <summary>Play Games: sign-in succeeds when asked. Tests read Reports and AchievementsUIShown.</summary>
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static PlayGamesPlatform Instance { get; private set; } = new();
		public static bool DebugLogEnabled { get; set; }

		/// <summary>Every (id, progress) reported, in order.</summary>
		public static List<(string Id, double Progress)> Reports { get; } = new();
		public static bool AchievementsUIShown { get; private set; }

		public static void InitializeInstance(PlayGamesClientConfiguration config) { }

		/// <summary>Makes this the platform that Social uses.</summary>
		public static void Activate() => Social.Active = Instance;

		public ILocalUser localUser => this;
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback?.Invoke(true);
		}

		public void ReportProgress(string id, double progress, Action<bool> callback)
		{
			Reports.Add((id, progress));
			callback?.Invoke(true);
		}

		public void ShowAchievementsUI() => AchievementsUIShown = true;

		/// <summary>Test only: signed out, not active, nothing reported or shown.</summary>
		public static void Reset()
		{
			Instance = new();
			DebugLogEnabled = false;
			Reports.Clear();
			AchievementsUIShown = false;
			Social.Active = null;
		}
	}
}
