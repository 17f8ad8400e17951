// The start's host part: the boot scene's objects as the scene holds them.
using UnityEngine;

/// <summary>
/// Builds BootSequence's object (with its SceneManager prefab and OBB error canvas) and the
/// persistent service objects under Persistants, inactive with their fields set, then activates them.
/// </summary>
public static class BootScene
{
	static T Child<T>(GameObject parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	public static void Build()
	{
		var prefab = new GameObject("SceneManager");
		prefab.SetActive(false);
		SceneManager sceneManager = prefab.AddComponent<SceneManager>();
		Host.Prefab(prefab);

		var boot = new GameObject("BootSequence");
		boot.SetActive(false);
		Canvas obbError = Child<Canvas>(boot, "OBBErrorMessage");
		obbError.enabled = false;
		BootSequence sequence = boot.AddComponent<BootSequence>();
		Host.Set(sequence, "sm", sceneManager);
		Host.Set(sequence, "OBBErrorMessage", obbError);

		var persistants = new GameObject("Persistants");
		persistants.SetActive(false);
		persistants.AddComponent<Persistants>();
		Child<AchievementService>(persistants, "AchievementService");
		Child<AnalyticsService>(persistants, "AnalyticsService");
		Child<AdService>(persistants, "AdService");
		Child<IAPService>(persistants, "IAPService");
		Child<CurrencyService>(persistants, "CurrencyService");
		Child<LeaderboardService>(persistants, "LeaderboardService");
		AudioPlayer audio = Child<AudioPlayer>(persistants, "AudioPlayer");
		Host.Set(audio, "MusicPlayer", audio.gameObject.AddComponent<AudioSource>());
		Host.Set(audio, "FXPlayer", audio.gameObject.AddComponent<AudioSource>());

		persistants.SetActive(true);
		boot.SetActive(true);
	}
}
