/*
 * Tests the leaderboard, ghost and helper services against the server at Constants.SERVER. Ghosts
 * are uploaded first and then read back through the services' signals, which Probe captures into
 * lists while Until steps frames until they arrive. Upload, Rival and LeaderboardScene are shared
 * helpers that build up server data and scenes. They depend on the upload signal and on
 * Host.LevelLoaded running before a loaded scene is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class ServerTests : GameTest
{
	/// <summary>
	/// Wires the loading modal's spinner, background and text, then activates it. The text is
	/// returned so a test can read the message the services put up.
	/// </summary>
	static tk2dTextMesh MakeLoading()
	{
		var l = Make<Loading>();
		Host.Set(l, "animation", Make<tk2dSpriteAnimator>("Spinner", l.gameObject));
		Host.Set(l, "bg", Make<tk2dSprite>("Bg", l.gameObject));
		var text = Make<tk2dTextMesh>("Text", l.gameObject);
		Host.Set(l, "text", text);
		l.gameObject.SetActive(true);
		return text;
	}

	/// <summary>
	/// Makes one snapshot every 0.5 seconds. For xs {1, 1, 2} that gives times 0, 0.5 and 1, y 0,
	/// -1 and -2, rotation 10, scale 1, and "idle", "idle", "jump".
	/// </summary>
	static Dictionary<float, Snapshot> Recording(params float[] xs)
	{
		var rec = new Dictionary<float, Snapshot>();
		for(int i = 0; i < xs.Length; i++)
			rec[i * 0.5f] = new Snapshot { time = i * 0.5f, posX = xs[i], posY = -i, rotation = 10, timeScale = 1, spineAnimation = i < 2 ? "idle" : "jump" };
		return rec;
	}

	static string Str(Snapshot s) => $"{s.time} {s.posX} {s.posY} {s.rotation} {s.timeScale} {s.spineAnimation}";

	internal static void Upload(int id, Mountain m, float time, float[] xs = null)
	{
		// The probe is attached before the save, so the upload signal can't fire unseen.
		var up = Probe.On(GhostService.ON_GHOST_UPLOADED).Got;
		GhostService.SaveGhost(id, World.Sand, m, Recording(xs ?? new[] { 1f, 1f, 2f }), time);
		Until(() => up.Count == 1);
		Assert.Equal(true, up[0]);
	}

	/// <summary>Another racer, registered on the server stand-in with its look, and its ghost on the mountain.</summary>
	internal static int Rival(Mountain m, float time, float[] xs = null)
	{
		var form = new WWWForm();
		form.AddField("ridername", "Rival");
		form.AddField("yakname", "Yak");
		form.AddField("nationality", "0");
		form.AddField("skin", "1");
		foreach(string c in new[] { "PlayerHair", "PlayerSkin", "YakFur", "YakBones" }) form.AddField(c, "1,1,1,1");
		var www = new WWW(Constants.SERVER + "createplayer.php", form);
		Until(() => www.isDone);
		// The server answers createplayer with the new id as plain text.
		int id = int.Parse(www.text);
		Upload(id, m, time, xs);
		return id;
	}

	/// <summary>The Leaderboard scene as the host loads it (its controller, the loading modal, the pre-race inactive); answers the modal's text.</summary>
	internal static tk2dTextMesh LeaderboardScene()
	{
		var board = Make<LeaderboardController>();
		var modal = Make<GhostLoadingModalController>("Modal", board.gameObject);
		var message = Make<tk2dTextMesh>("Message", modal.gameObject);
		Host.Set(modal, "LoadingMessage", message);
		Host.Set(board, "LoadingModal", modal);
		Host.Set(board, "PreRace", Make<PreRaceController>());
		// Activated only after the modal and pre-race are set on the controller.
		board.gameObject.SetActive(true);
		return message;
	}

	[Fact]
	public void LeaderboardFetchesRankAndRecordsWhileLoadingFollowsTheCamera()
	{
		new GhostService();
		var cam = Make<DefaultCamera>();
		// The camera sits at (5, 7, -10). The loading modal is later expected at (5, 7, 0),
		// following the camera in x and y at z 0.
		cam.transform.position = new Vector3(5, 7, -10);
		cam.gameObject.SetActive(true);
		Make<LeaderboardService>().gameObject.SetActive(true);
		var text = MakeLoading();
		Upload(9001, Mountain.Scorpion, 1.5f);
		Upload(9002, Mountain.Scorpion, 2.5f);
		// The negative id makes this upload a flag bearer's.
		Upload(-3, Mountain.Scorpion, 1f);

		// As the finish panel asks: the racer's own best and the flag bearers are left out; an empty board ranks first.
		var rank = Probe.On(LeaderboardService.ON_RANK_FETCHED).Got;
		// With 9002's own 2.5 and flag bearer -3 left out, only 9001's 1.5 beats 3, so the rank is
		// 2. Jackal has no ghosts, so the next call ranks 1.
		LeaderboardService.GetRank(3f, Mountain.Scorpion, 9002);
		Assert.True(Loading.isShowing);
		Assert.Equal("Fetching Rank", text.text);
		Until(() => rank.Count == 1);
		Assert.Equal(2, ((Rank)rank[0]).rank);
		Assert.False(Loading.isShowing);
		Assert.Equal(new Vector3(5, 7, 0), text.transform.parent.localPosition);
		LeaderboardService.GetRank(3f, Mountain.Jackal, 9002);
		Until(() => rank.Count == 2);
		Assert.Equal(1, ((Rank)rank[1]).rank);

		var records = Probe.On(LeaderboardService.ON_RECORDS_FETCHED).Got;
		// The records list 9001 first and 9002 second, and flag bearer -3 is absent.
		LeaderboardService.GetRecords(Mountain.Scorpion, 2f, 9001);
		Assert.Equal("Fetching Records", text.text);
		Until(() => records.Count == 1);
		var rows = ((JSONObject)records[0]).list.ToDictionary(r => r.GetField("id").str, r => r.GetField("rank").str);
		Assert.Equal("1", rows["9001"]);
		Assert.Equal("2", rows["9002"]);
		Assert.Equal(2, rows.Count);

		PlayerModel.id = 9002;
		// The friend list names nobody on the server, so only the racer's own record comes back:
		// id 9002, time 2.5, rank 2 behind 9001. No loading modal is shown for this call.
		LeaderboardService.GetFriendsRecords(World.Sand, Mountain.Scorpion, new List<string> { "nobody" });
		Assert.False(Loading.isShowing);
		Until(() => records.Count == 2);
		var mine = Assert.Single((List<Record>)records[1]);
		Assert.Equal((9002, 2.5f, 2), (mine.id, mine.time, mine.rank));
	}

	[Fact]
	public void LeaderboardCallsFailOnAClosedPortAndCancelHidesLoading()
	{
		Make<LeaderboardService>().gameObject.SetActive(true);
		MakeLoading();
		var rankFail = Probe.On(LeaderboardService.ON_RANK_FETCH_FAIL).Got;
		var recordsFail = Probe.On(LeaderboardService.ON_RECORDS_FETCH_FAIL).Got;
		using(ServerDown())
		{
			LeaderboardService.GetRank(2f, Mountain.Scorpion, 1);
			LeaderboardService.GetRecords(Mountain.Scorpion, 2f, 1);
			Until(() => rankFail.Count == 1 && recordsFail.Count == 1);
		}
		// A failed rank fetch reports -1.
		Assert.Equal(-1, rankFail[0]);
		Assert.False(Loading.isShowing);

		var records = Probe.On(LeaderboardService.ON_RECORDS_FETCHED).Got;
		LeaderboardService.GetRecords(Mountain.Scorpion, 2f, 1);
		Assert.True(Loading.isShowing);
		// Cancelling hides the modal, and a further second of frames brings neither records nor a
		// second failure.
		LeaderboardService.CancelCalls();
		Assert.False(Loading.isShowing);
		Host.StepSeconds(1);
		Assert.Empty(records);
		Assert.Single(recordsFail);
	}

	[Fact]
	public void GhostUploadsGoToTheRacersOrTheFlagBearersEndpointAndAnUnsentOneFails()
	{
		new GhostService();
		ProgressModel.CurrentMountain = Mountain.Spider;
		var paths = new List<string>();
		// Logs each request line the server receives. The finally sets Log back to null, so later
		// tests log nothing.
		Server.Log = p => { lock(paths) paths.Add(p); };
		try
		{
			Upload(9101, Mountain.Spider, 3f);
			// A racer id posts to saveghosttph.php and a negative id to saveflagbearer.php, as the
			// path list shows.
			Upload(-2, Mountain.Spider, 60f, new[] { 4f, 5f });
		}
		finally { Server.Log = null; }
		Assert.Equal(new[] { "POST /saveghosttph.php", "POST /saveflagbearer.php" }, paths);

		var up = Probe.On(GhostService.ON_GHOST_UPLOADED).Got;
		// A NaN time makes the upload report false.
		GhostService.SaveGhost(9102, World.Sand, Mountain.Spider, Recording(1f), float.NaN);
		Until(() => up.Count == 1);
		Assert.Equal(false, up[0]);
	}

	/// <summary>
	/// The racer (registered, its best on the board), a flag bearer's upload and two other racers on Elk;
	/// the Leaderboard scene as the game loads it.
	/// </summary>
	[Fact]
	public void LeaderboardNamesTheRivalsAndPreRaceLoadsFlagBearersLooksAndGhostsThenPlays()
	{
		Boot();
		// Both flag bearer caches are cleared, so the Leaderboard load fetches them again.
		SetStatic(typeof(FlagBearerLoader), "FlagBearers", null);
		SetStatic(typeof(FlagBearerModel), "FlagBearers", null);
		ProgressModel.CurrentMountain = Mountain.Elk;
		NewRacer();
		var me = Probe.On(PlayerService.ON_PLAYER_ID_ASSIGNED).Got;
		Coroutiner.StartCoroutine(PlayerService.AssignLocalPlayerID(PlayerModel.riderName, PlayerModel.yakName, PlayerModel.nationality, PlayerModel.skin, PlayerModel.colors));
		Until(() => me.Count == 1);
		PlayerService.SelectPlayer((int)me[0]);
		PlayerModel.HasSetNewRecord(Mountain.Elk, 41f);
		Upload(PlayerModel.id, Mountain.Elk, 41f);
		Upload(-1, Mountain.Elk, 31f);
		var rivals = new List<int> { Rival(Mountain.Elk, 40f), Rival(Mountain.Elk, 42f) };
		tk2dTextMesh message = null;
		int plays = 0;
		// Builds the Leaderboard scene each time that level loads, and counts loads of Play.
		Host.LevelLoaded = level =>
		{
			plays += level == "Play" ? 1 : 0;
			if(level == "Leaderboard") message = LeaderboardScene();
		};

		SceneManager.ChangeScene("Leaderboard");
		Until(() => message != null && message.text != "");
		Assert.Equal("Feeding / Watering Yaks...", message.text);
		// The race players are the two rivals only. The racer's own ghost is not among them.
		Assert.Equal(rivals, GhostService.GetRacePlayers.OrderBy(id => id));
		Until(() => plays == 1);
		Assert.Equal("Herding Yaks...", message.text);
		var gold = FlagBearerModel.GetFlagBearerData(Mountain.Elk, Medal.Gold);
		Assert.Equal((-1, 31.2805f), (gold.id, gold.snapshots.Keys.Max()));
		Assert.Equal(-3, FlagBearerModel.GetFlagBearerData(Mountain.Elk, Medal.Bronze).id);
		Assert.Equal(rivals, GhostService.LoadedGhosts.Select(g => g.id).OrderBy(id => id));
		// Each rival's look is cached once pre-race has finished.
		Assert.All(rivals, id => Assert.True(PlayerService.isCached(id)));

		// With the server down, the race has the flag bearers alone.
		using(ServerDown())
		{
			SceneManager.ChangeScene("Leaderboard");
			// Play still loads with the server down, with no race players or ghosts loaded.
			Until(() => plays == 2);
		}
		Assert.Empty(GhostService.GetRacePlayers);
		Assert.Empty(GhostService.LoadedGhosts);

		// A later mountain's load keeps the earlier one.
		var loaded = Probe.On(FlagBearerModel.ON_LOAD_END).Got;
		FlagBearerModel.Load(Mountain.Owl);
		Until(() => loaded.Count == 1);
		Assert.True(FlagBearerModel.HasLoadedData(Mountain.Owl) && FlagBearerModel.HasLoadedData(Mountain.Elk));
	}

	[Fact]
	public void DeltaEncodingWritesOnlyChangesAndReadsThemBack()
	{
		new GhostService();
		Upload(9201, Mountain.Jackal, 3f);
		var www = new WWW(Constants.SERVER + "getghosttph.php?id=9201&mountain=" + (int)Mountain.Jackal);
		Until(() => www.isDone);
		// The server returns the ghost LZMA-compressed. Decompressed, the first entry has every
		// field, the 0.5 entry only its changed y, and the 1 entry x 2, y -2 and "jump".
		Assert.Equal("[{\"t\":0,\"x\":1,\"y\":0,\"r\":10,\"s\":\"idle\",\"a\":1},{\"t\":0.5,\"y\":-1},{\"t\":1,\"x\":2,\"y\":-2,\"s\":\"jump\"}]",
			Encoding.UTF8.GetString(LZMAtools.DecompressLZMAByteArrayToByteArray(www.bytes)));

		// A field missing from the first entry reads as the sentinel; a repeated time keeps the first.
		var snaps = GhostService.ProcessUncompressedData("[{\"t\":0,\"x\":3},{\"t\":1,\"y\":2,\"s\":\"run\"},{\"t\":1,\"x\":9}]").Values.ToList();
		// The x of 3 carries into the entry at time 1, and the later x of 9 at the same time never
		// appears.
		Assert.Equal(new[] { "0 3 -999.65 -999.65 -999.65 nullnull", "1 3 2 -999.65 -999.65 run" }, snaps.Select(Str));
	}

	[Fact]
	public void HelpersFormatTimesAndRoundTripCompressedStrings()
	{
		// The format is minutes, seconds and hundredths: 75.256 gives "01:15:25", and 9.5 gives
		// "00:09:50".
		Assert.Equal("01:15:25", Helpers.FormatTimeStamp(75.256f));
		Assert.Equal("00:09:50", Helpers.FormatTimeStamp(9.5f));

		Assert.Equal("Zoë ß", Helpers.DecompressString(Helpers.CompressString("Zoë ß")));

		byte[] old = Helpers.CompressStringOld("a/b");
		Assert.Equal(11, old.Last());
		// Takes base64 whose slashes are escaped as "\/", as JSON may carry it. Compressing null
		// reads back as null.
		Assert.Equal("a/b", Helpers.DecompressStringOld(Convert.ToBase64String(old).Replace("/", "\\/")));
		Assert.Null(Helpers.DecompressStringOld(Convert.ToBase64String(Helpers.CompressStringOld(null))));
	}
}
