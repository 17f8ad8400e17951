/*
 * Tests the end of a race. Scene builds the results objects inactive, activates them, makes a
 * SceneManager if none is found, resets the ad timer and the ghosts, and opens probes on the rank,
 * medal and unlock signals. Race waits for play, rides, triggers the finish and waits for the
 * ranks. Leave taps a button and checks the level loaded and the total ad count. The tests cover a
 * first finish, a faster and a slower finish, the endings as records grow, and the game-complete
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class FinishTests : GameTest
{
	RaceScene S;
	/// <summary>
	/// Scene replaces these probes each time, so every scene counts its signals from zero.
	/// </summary>
	Probe Ranks, Medals, Unlocks;

	static tk2dTextMesh Text(string name) { return GameObject.Find(name).GetComponent<tk2dTextMesh>(); }

	/// <summary>The Play scene with the finish panel, the leaderboard service, the counters and the time view.</summary>
	void Scene(int racer = 0)
	{
		new FlagBearerModel();
		S = new RaceScene();
		if(racer != 0) PlayerService.SelectPlayer(racer);
		var h = new GameObject("Results");
		// The holder stays inactive while its parts are added: AddComponent wakes a component only
		// when the object is active in the hierarchy, so all parts wake together at
		// SetActive(true).
		h.SetActive(false);
		Make<LeaderboardService>("Leaderboard", h);
		Make<CoinCounter>("Coins", h);
		PickupTests.Place(h);
		Make<tk2dTextMesh>("Time", h).gameObject.AddComponent<FinishTimeView>();
		PickupTests.Parts<FinishPanelController>(h);
		h.SetActive(true);
		// A SceneManager is made only when no active object has that name, so one kept from an
		// earlier scene is used again.
		if(GameObject.Find("SceneManager") == null) Make<SceneManager>().gameObject.SetActive(true);
		// The static last-ad time is set to zero for every scene, so each scene starts with the
		// same ad timer.
		SetStatic(typeof(AdService), "_lastAdTime", 0f);
		GhostController.Ghosts.Clear();
		Ranks = Probe.On(LeaderboardService.ON_RANK_FETCHED);
		Medals = Probe.On(FinishPanelController.NEW_MEDAL_ACHEIVED);
		Unlocks = Probe.On(FinishPanelController.NEW_MOUNTAIN_UNLOCKED);
	}

	/// <summary>Rides for the seconds after the count-in, finishes and waits for the ranks asked.</summary>
	void Race(float seconds, int ranks)
	{
		// Four seconds are allowed for the count-in before play starts.
		Assert.True(Host.StepUntil(() => GameController.IsPlaying, 4f));
		Host.StepSeconds(seconds);
		Host.Trigger(S.Rider.gameObject, S.Level("Finish"));
		// The count is an exact target; Race(0.5f, 0) returns at once after the finish, since zero
		// ranks is already true.
		Assert.True(Host.StepUntil(() => Ranks.Got.Count == ranks, 10f));
	}

	void Leave(string button, string level, int ads)
	{
		Host.Tap(GameObject.Find(button));
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == level, 1f));
		// Advertisement.Shown is never cleared between Leave calls in a test, so the count is a
		// running total. That is why the second Leave in the faster/slower test expects 2.
		Assert.Equal(ads, Advertisement.Shown.Count);
	}

	/// <summary>Two rivals' best times on the first mountain, on the server.</summary>
	static void Rivals()
	{
		// Rival 9101 has 0.05 and rival 9102 has 0.3, so a 0.2 finish places between them.
		ServerTests.Upload(9101, Mountain.Tutorial, 0.05f);
		ServerTests.Upload(9102, Mountain.Tutorial, 0.3f);
	}

	[Fact]
	public void AFirstFinishRegistersTheRacerAndShowsTimesMedalStatsPlaceAndRankThenNextMountain()
	{
		ServerTests.Upload(9101, Mountain.Tutorial, 0.05f);
		// The achievement service is kept across level loads so that it can report after the race.
		Object.DontDestroyOnLoad(ServicesTests.Service<AchievementService>().gameObject);
		ServicesTests.SignInOnStable();
		Scene();
		Probe records = Probe.On(FinishPanelController.NEW_RECORD_SET_SIGNAL);
		Assert.True(PlayerModel.id < 0);
		Assert.True(Host.StepUntil(() => GameController.IsPlaying, 4f));
		// Riding into the death point and tapping to go on gives the wipeout count of "1" asserted
		// below.
		Host.Trigger(S.Rider.gameObject, S.Level("Deathpoint"));
		S.Tap();
		Race(1f, 1);

		// Ranked 2nd, with no earlier best whose rank could be asked: no Horns of Glory.
		Assert.False(Host.StepUntil(() => Ranks.Got.Count > 1, 1f));
		Assert.DoesNotContain(GooglePlayGames.PlayGamesPlatform.Reports, r => r.Id == "ACHIEVEMENT_ID_14");
		Assert.True(PlayerModel.id > 0);
		Assert.Equal("Rider", PlayerService.GetRiderName(PlayerModel.id));
		Assert.Equal("2", Text("RankValue").text);
		Assert.Equal(("00:01:03", "00:01:03", "00:00:00"), (Text("Time").text, Text("ThisRaceTimeValue").text, Text("BestRaceTimeValue").text));
		Assert.Equal(ColorPallette.DARK_GREEN_COLOR, Text("ThisRaceTimeValue").color);
		Assert.EndsWith("Gold", GameObject.Find("ThisMedal").GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Assert.False(GameObject.Find("BestMedal").GetComponent<Renderer>().enabled);
		Assert.Equal(("1", "0", "0", "0/0", "1st"), (Text("WipeoutsValue").text, Text("DashesValue").text, Text("FlipsValue").text, Text("CoinsValue").text, Text("PosText").text));
		Assert.Equal(Medal.Gold, Assert.Single(Medals.Got));
		Assert.Equal(Mountain.Eagle, Assert.Single(Unlocks.Got));
		Assert.Single(records.Got);

		Leave("NextMountainButton", "Leaderboard", 1);
		Assert.Equal(Mountain.Eagle, ProgressModel.CurrentMountain);

		// First on the next mountain's empty board: the race scene, built on the first, is set on it.
		Scene(PlayerModel.id);
		ProgressModel.CurrentMountain = Mountain.Eagle;
		// The second mountain's resource key points at the first one's asset, so the Eagle race
		// can be built from it.
		Host.Resources["Grass_2"] = Host.Resources["Grass_1"];
		Race(1f, 1);
		Assert.Equal("1", Text("RankValue").text);
		Assert.Contains(GooglePlayGames.PlayGamesPlatform.Reports, r => r.Id == "ACHIEVEMENT_ID_14");
	}

	[Fact]
	public void AFasterFinishShowsTheMoveAndASlowerOneOnlyTheBestsRank()
	{
		Rivals();
		Scene();
		// A stored best of 0.5 ranks third behind both rivals, so the 0.2 race moves up one place
		// to second.
		PlayerModel.HasSetNewRecord(Mountain.Tutorial, 0.5f);
		Race(0.2f, 2);
		int id = PlayerModel.id;
		Assert.Equal(("2", "1", "00:00:50"), (Text("RankValue").text, Text("MovementValue").text, Text("BestRaceTimeValue").text));
		Assert.Equal(ColorPallette.DARK_GREEN_COLOR, Text("RankValue").color);
		Assert.Empty(Medals.Got);
		Assert.Empty(Unlocks.Got);
		Leave("RetryButton", "Leaderboard", 1);

		Scene(id);
		// At 0.4 the race is slower than the stored 0.2, so the record stays and only one rank,
		// the best's, is fetched.
		Race(0.4f, 1);
		Assert.Equal(0.2f, PlayerModel.GetRecord(Mountain.Tutorial), 3);
		Assert.Equal("2", Text("RankValue").text);
		Assert.Equal(ColorPallette.DARK_RED_COLOR, Text("ThisRaceTimeValue").color);
		Assert.EndsWith("Gold", GameObject.Find("BestMedal").GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Leave("LevelSelectButton", "MountainSelect", 2);
	}

	[Fact]
	public void EachEndingIsChosenOnceAsTheRecordsGrowAndTheMarketLeavesWithoutAnAd()
	{
		Scene();
		Probe endings = Probe.On(FinishPanelController.ON_GAME_COMPLETE);
		var timer = GameObject.Find("Timer").GetComponent<Timer>();
		// Sets the timer's private time to the flag bearer's time for the medal and finishes
		// directly, so no ride is needed.
		void Finish(Mountain m, Medal medal)
		{
			ProgressModel.CurrentMountain = m;
			Host.Set(timer, "_time", FlagBearerModel.GetFlagBearerTime(m, medal));
			GameController.Finish();
		}
		Finish(Mountain.Raptor, Medal.Gold);
		Assert.Empty(endings.Got);
		Finish(Mountain.Rex, Medal.Bronze);
		Finish(Mountain.Rex, Medal.Silver);
		// Gold on Raptor alone gives no ending, while bronze and then silver on Rex gives ending
		// 1.
		Assert.Equal(new object[] { 1 }, endings.Got);
		foreach(Mountain m in System.Enum.GetValues(typeof(Mountain))) Finish(m, Medal.Bronze);
		Assert.Equal(new object[] { 1, 2 }, endings.Got);
		foreach(Mountain m in System.Enum.GetValues(typeof(Mountain))) Finish(m, Medal.Gold);
		Finish(Mountain.Rex, Medal.Gold);
		// Each ending appears only once, even though the later all-bronze and all-gold rounds also
		// meet the earlier conditions.
		Assert.Equal(new object[] { 1, 2, 3 }, endings.Got);
		Assert.Equal(3, PlayerModel.HasSeenEnding);
		Leave("MarketButton", "Market", 0);
	}

	[Fact]
	public void AFinishThatCompletesTheGameLoadsTheEndingWhichWaitsPansRollsTheCreditsWithConfettiMusicAndDancersAndSkipGoesToMountainSelect()
	{
		Scene();
		// A gold record on every mountain beforehand makes this finish complete the game.
		foreach(Mountain m in System.Enum.GetValues(typeof(Mountain))) PlayerModel.HasSetNewRecord(m, FlagBearerModel.GetFlagBearerTime(m, Medal.Gold));
		Race(0.5f, 0);
		Host.StepSeconds(3f);
		Assert.True(Text("ThisRaceTimeValue").GetComponent<Renderer>().enabled);
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "GameComplete", 3f));
		// The level only changes its name here, so the test builds the GameComplete objects
		// itself, inactive until all parts are set.
		var h = new GameObject("GameComplete");
		h.SetActive(false);
		var input = Make<InputManager>("Input", h);
		PickupTests.Parts<GameCompleteController>(h);
		Transform cam = h.transform.Find("MainCam"), credits = h.transform.Find("Credits"), skip = h.transform.Find("SkipButton");
		cam.position = new Vector3(0, 10, 0);
		Host.Set(input, "cam", cam.gameObject.AddComponent<Camera>());
		// A LayerMask of -1 has every bit set, so input hits every layer.
		Host.Set(input, "Layer", (LayerMask)(-1));
		float x = skip.position.x;
		h.SetActive(true);
		// On activation the skip button moves 25 to the right, and it is back at x by the last
		// check below.
		Assert.Equal(x + 25, skip.position.x);
		Assert.False(h.transform.Find("Congrats_1").gameObject.activeSelf);
		Assert.True(h.transform.Find("Congrats_2").gameObject.activeSelf);

		Host.StepSeconds(0.9f);
		// After 0.9 seconds the camera still holds at y 10. Within the next 1.5 seconds confetti
		// plays and the camera reaches 0 or below.
		Assert.Equal(10f, cam.position.y);
		ParticleSystem[] confetti = h.GetComponentsInChildren<ParticleSystem>();
		Assert.True(Host.StepUntil(() => confetti[0].isPlaying, 1.5f));
		Assert.True(confetti[1].isPlaying && cam.position.y <= 0);
		AudioSource[] sound = GameObject.Find("Sound").GetComponents<AudioSource>();
		// The index ^1 reads the last one-shot played, the balloon pop.
		Assert.Equal("BalloonPopAlt", sound[0].oneShots[^1].name);
		Assert.False(sound[1].isPlaying);

		Host.StepSeconds(2.1f);
		Assert.True(sound[1].isPlaying && sound[1].clip.name == "Disco_Loop");
		// After 2.1 more seconds the disco loop plays and the credits have risen to between 1010
		// and 1011.
		Assert.InRange(credits.position.y, 1010f, 1011f);
		var dances = new List<string>();
		foreach(string man in new[] { "GrassMan", "MagmaMan", "SandMan", "SnowMan" }) dances.Add(h.transform.Find(man).GetComponent<SkeletonAnimation>().AnimationName);
		Assert.Equal(new[] { "cheer2", "cheer", "wave", "cheer3" }, dances);
		Host.StepSeconds(1.5f);
		Assert.Equal(x, skip.position.x, 2);
		Leave("SkipButton", "MountainSelect", 0);
	}
}
