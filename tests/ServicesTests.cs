/*
 * Tests achievements, analytics, ads, race recording and the music toggle. Each service is made
 * with Service<T> and woken. The tests read back what the platform classes recorded: achievement
 * reports, analytics hits, ads shown, the recording state and sound sources. Scenes are built
 * inactive with an input manager and colliders, then activated, so taps land.
 */
using System.Linq;
using GooglePlayGames;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ServicesTests : GameTest
{
	/// <summary>
	/// Activated after Make, so the service wakes at once.
	/// </summary>
	internal static T Service<T>() where T : Component
	{
		T s = Make<T>();
		s.gameObject.SetActive(true);
		return s;
	}

	/// <summary>Takes the rider up, flips it whole turns while steering, and lands it.</summary>
	static void Flip(RaceScene s, int turns)
	{
		// Raised to y 500, so the rider is airborne for the whole flip.
		s.Rider.transform.position = new Vector3(0, 500, 0);
		Host.Step();
		s.Touch(900, TouchPhase.Began);
		// Turns in 90 degree steps with a frame each. Three turns is 12 steps up to 1080 degrees,
		// and each full turn is signalled in order.
		for(int a = 90; a <= turns * 360; a += 90)
		{
			s.Rider.transform.eulerAngles = new Vector3(0, 0, a);
			Host.Step();
		}
		Host.Step();
		s.Touch(900, TouchPhase.Ended);
		s.Rider.transform.eulerAngles = Vector3.zero;
		// Set upright and brought down to y 30 to land the flip.
		s.Rider.transform.position = new Vector3(0, 30, 0);
		Host.Step();
	}

	/// <summary>Loads "Stable" and taps its achievements button: the racer signs in.</summary>
	internal static void SignInOnStable()
	{
		Application.LoadLevel("Stable");
		var stable = new GameObject("Stable");
		stable.SetActive(false);
		InputManager input = Make<InputManager>("Input", stable);
		// The camera is added on the input manager's own object.
		Host.Set(input, "cam", input.gameObject.AddComponent<Camera>());
		Host.Set(input, "Layer", (LayerMask)(-1));
		var button = Make<AchievementsButton>("Achievements", stable);
		button.gameObject.AddComponent<BoxCollider2D>();
		stable.SetActive(true);
		Host.Tap(button.gameObject);
		Assert.True(PlayGamesPlatform.AchievementsUIShown);
	}

	[Fact]
	public void FlipsReportEachAchievementOnceOnlyAfterTheStablesButtonSignedInAndFiveTurnsNothing()
	{
		// Kept across LoadLevel, so the same achievement service sees flips before and after
		// sign-in.
		Object.DontDestroyOnLoad(Service<AchievementService>().gameObject);
		var s = RaceScene.Started();
		Flip(s, 1);
		// Flips before sign-in report nothing.
		Assert.Empty(PlayGamesPlatform.Reports);
		SignInOnStable();
		Application.LoadLevel("Play");
		s = RaceScene.Started();
		Probe flips = Probe.On(YakController.ON_YAK_FLIPPED_SIGNAL);

		Flip(s, 3);
		Flip(s, 3);
		Flip(s, 5);
		// The turn count restarts at 1 for each flip.
		Assert.Equal(new object[] { 1, 2, 3, 1, 2, 3, 1, 2, 3, 4, 5 }, flips.Got);
		// Four achievements are each reported once, though three turns were flipped twice. The
		// five-turn flip adds no report.
		Assert.Equal(new[] { "ACHIEVEMENT_ID_28", "ACHIEVEMENT_ID_29", "ACHIEVEMENT_ID_30", "ACHIEVEMENT_ID_31" }, PlayGamesPlatform.Reports.Select(r => r.Id));
		Assert.All(PlayGamesPlatform.Reports, r => Assert.Equal(100, r.Progress));
		Assert.Equal(1, PlayerPrefs.GetInt("ThreeFlip"));
	}

	[Fact]
	public void OnlyTheFirstIAPSendsItsHit()
	{
		Service<AnalyticsService>();
		Service<IAPService>();
		Host.Step();
		Assert.True(GoogleAnalytics.TrackingStarted);
		NewRacer();
		Probe ids = Probe.On(PlayerService.ON_PLAYER_ID_ASSIGNED);
		Coroutiner.StartCoroutine(PlayerService.AssignLocalPlayerID(PlayerModel.riderName, PlayerModel.yakName, PlayerModel.nationality, PlayerModel.skin, PlayerModel.colors));
		Assert.True(Host.StepUntil(() => ids.Got.Count == 1, 10f));
		PlayerService.SelectPlayer((int)ids.Got[0]);

		StoreInventory.RecordPurchaseForTest(GooglePlayProducts.COIN_STACK_ITEM_ID);
		// The second purchase adds no hit. The single hit's value is in 0 to 1 days, as the racer
		// was made in this test.
		StoreInventory.RecordPurchaseForTest(GooglePlayProducts.COIN_STACK_ITEM_ID);
		GoogleAnalytics.Hit hit = Assert.Single(GoogleAnalytics.Hits);
		Assert.Equal(("Monetisation", "TotalDaysToMonetise"), (hit.Category, hit.Action));
		Assert.InRange(hit.Value, 0, 1);
	}

	[Fact]
	public void OneAdPer240SecondsAndNoneWithNoAds()
	{
		// Resets the last ad time, so the interval is measured from this test's first ad.
		SetStatic(typeof(AdService), "_lastAdTime", 0f);
		Service<AdService>();
		Host.StepSeconds(1f);
		Assert.True(AdService.ShowAd());
		Host.StepSeconds(239f);
		// The first ad shows at 1 second. At 240 seconds only 239 have passed and no ad shows,
		// while at 242 the second one does.
		Assert.False(AdService.ShowAd());
		Host.StepSeconds(2f);
		Assert.True(AdService.ShowAd());
		Assert.Equal(2, Advertisement.Shown.Count);

		PlayerPrefs.SetInt("noads", 1);
		Host.StepSeconds(241f);
		// With "noads" set, no ad shows even after 241 more seconds.
		Assert.False(AdService.ShowAd());
		Assert.Equal(2, Advertisement.Shown.Count);
	}

	[Fact]
	public void RaceRecordingStopsTwoSecondsAfterTheFinishAndNamesTheMountain()
	{
		var s = RaceScene.Started();
		Host.Trigger(s.Rider.gameObject, s.Level("Finish"));
		// The finish trigger names the mountain in the recording's metadata at once.
		Assert.Equal("Tutorial", Everyplay.Metadata["mountain"]);
		Host.StepSeconds(1.9f);
		Assert.True(Everyplay.IsRecording());
		Host.StepSeconds(0.2f);
		Assert.False(Everyplay.IsRecording());
	}

	[Fact]
	public void MusicToggleStopsAndRestartsTheMusicAndIsRemembered()
	{
		Sound.PlayMusic(Music.Disco_Loop, false);
		AudioSource[] sources = GameObject.Find("Sound").GetComponents<AudioSource>();
		// The second source plays music, and the first plays one-shot clips such as the button
		// sound.
		Assert.True(sources[1].isPlaying);

		var scene = new GameObject("Options");
		scene.SetActive(false);
		Camera cam = Make<Camera>("Camera", scene);
		InputManager input = Make<InputManager>("InputManager", scene);
		Host.Set(input, "cam", cam);
		Host.Set(input, "Layer", (LayerMask)(-1));
		MusicToggle toggle = Make<MusicToggle>("Music", scene);
		toggle.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(50, 50);
		ToggleButton button = toggle.GetComponent<ToggleButton>();
		Renderer on = Make<tk2dSprite>("On", toggle.gameObject).GetComponent<Renderer>();
		Host.Set(button, "OnGraphic", on.GetComponent<tk2dSprite>());
		Host.Set(button, "OffGraphic", Make<tk2dSprite>("Off", toggle.gameObject));
		scene.SetActive(true);
		Assert.True(on.enabled);

		Host.Tap(toggle.gameObject);
		Assert.False(on.enabled);
		Assert.False(sources[1].isPlaying);
		Assert.Equal("Button_3", sources[0].oneShots.Last().name);
		// Reloading the prefs shows the toggle's state was saved.
		PlayerPrefs.Reload();
		Assert.False(Sound.MusicEnabled);

		Host.Tap(toggle.gameObject);
		Assert.True(sources[1].isPlaying);
		Assert.Equal("Disco_Loop", sources[1].clip.name);
		PlayerPrefs.Reload();
		Assert.True(Sound.MusicEnabled);
	}
}
