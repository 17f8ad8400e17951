/*
 * Tests the world select and mountain select screens. Each test builds its screen's objects under
 * an inactive root and wires their fields by name through Host.Set. It then activates the root so
 * every component wakes with its references in place, and drives the screen by stepping frames and
 * tapping. The constructor gives the racer the best times that the medal counts, locks, footer
 * times and rank below are read against.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// World select and mountain select, for a racer with gold on Tutorial and Elk, silver on Eagle and
/// bronze on Fox (none on Tiger and Dragon).
/// </summary>
public class SelectTests : GameTest
{
	/// <summary>
	/// The order sets each mountain's x as -450 + i * 150, so Elk at index 2 sits at -150. The taps
	/// on m[3], m[5] and m[2] reach Dragon, Owl and Elk.
	/// </summary>
	static readonly Mountain[] Shown = { Mountain.Tutorial, Mountain.Eagle, Mountain.Elk, Mountain.Dragon, Mountain.Fox, Mountain.Owl };
	/// <summary>
	/// Stays inactive until a test has set every field, so no component wakes with its references
	/// still empty.
	/// </summary>
	readonly GameObject Root;

	/// <summary>Boots, selects a new racer with its best times, and sets up the touch input.</summary>
	public SelectTests()
	{
		Boot();
		Loading.isShowing = false;
		NewRacer("Ann", "Bo");
		// The Elk time of 0.02 seconds is the one the mountain screen's footer shows as
		// "00:00:02".
		PlayerModel.HasSetNewRecord(Mountain.Tutorial, 40f);
		PlayerModel.HasSetNewRecord(Mountain.Eagle, 50f);
		PlayerModel.HasSetNewRecord(Mountain.Elk, 0.02f);
		PlayerModel.HasSetNewRecord(Mountain.Fox, 80f);
		Root = new GameObject("Scene");
		Root.SetActive(false);
		var cam = Add<Camera>("Camera");
		var input = Add<InputManager>("Input");
		Host.Set(input, "cam", cam);
		// A mask of -1 has every bit set, so taps can hit colliders on any layer.
		Host.Set(input, "Layer", (LayerMask)(-1));
	}

	/// <summary>
	/// Defaults the parent to the inactive root, so whatever a test adds wakes only when the root
	/// is activated.
	/// </summary>
	T Add<T>(string name, GameObject parent = null) where T : Component => Make<T>(name, parent ?? Root);

	tk2dTextMesh Text(string name, GameObject parent = null) => Add<tk2dTextMesh>(name, parent);

	/// <summary>
	/// Every button shares y -300 and gets its own x, so the colliders don't overlap and a tap
	/// reaches only the one meant.
	/// </summary>
	ClickButton Button(string name, float x)
	{
		var b = Add<ClickButton>(name);
		b.gameObject.AddComponent<BoxCollider2D>();
		b.transform.position = new Vector3(x, -300, 0);
		return b;
	}

	/// <summary>
	/// GameObject.Find searches active objects by name, so each name used in a scene must be
	/// unique.
	/// </summary>
	static tk2dTextMesh Find(string name) => GameObject.Find(name).GetComponent<tk2dTextMesh>();

	/// <summary>
	/// Joins the texts with single spaces in the order given. The medal counts, in bronze, silver,
	/// gold order, read as "0 1 2" on Grass.
	/// </summary>
	static string Texts(params tk2dTextMesh[] t) => string.Join(" ", t.Select(x => x.text));

	[Fact]
	public void WorldSelectCountsTheWorldsMedalsAndEntersTheMountains()
	{
		var worlds = Add<WorldSelectController>("Worlds");
		var container = new GameObject("Container");
		container.transform.parent = Root.transform;
		// Host.Set returns the component it was given, so each slider is named after its world and
		// parented to the container.
		Host.Set(worlds, "sliders", new[] { World.Grass, World.Snow }.Select(w => Host.Set(Add<WorldSlider>(w.ToString(), container), "world", w)));
		Host.Set(worlds, "WorldContainer", container);
		foreach(string f in new[] { "WorldNameText", "RiderNameText", "YakNameText" }) Host.Set(worlds, f, Text(f));
		foreach(var (f, x) in new[] { ("LeftButton", -300), ("RightButton", -100), ("EnterButton", 100), ("BackButton", 300) }) Host.Set(worlds, f, Button(f, x));
		Host.Set(worlds, "SpineSkin", Add<SkeletonAnimation>("Rider").gameObject.AddComponent<SpineSkinController>());
		var medals = Add<MedalCountController>("Medals");
		var counts = new[] { "BronzeText", "SilverText", "GoldText" }.Select(f => { var t = Text(f); Host.Set(medals, f, t); return t; }).ToArray();
		Root.SetActive(true);
		Host.Step(2);
		Assert.Equal("0 1 2", Texts(counts));
		Assert.Equal("Ann Bo", Texts(Find("RiderNameText"), Find("YakNameText")));

		Host.Tap(GameObject.Find("RightButton"));
		Host.StepSeconds(0.6f);
		// Snow has one bronze and nothing else, and the container has slid one world width to the
		// left, to x -1024.
		Assert.Equal("1 0 0 Snow", Texts(counts) + " " + Find("WorldNameText").text);
		Assert.Equal(-1024f, container.transform.position.x);
		Host.Tap(GameObject.Find("RightButton"));
		// A right tap followed at once by a left one ends back on Grass, with the container
		// returned to x 0.
		Host.Tap(GameObject.Find("LeftButton"));
		Host.StepSeconds(0.6f);
		Assert.Equal("0 1 2 Grass", Texts(counts) + " " + Find("WorldNameText").text);
		Assert.Equal(0f, container.transform.position.x);

		Host.Tap(GameObject.Find("EnterButton"));
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "MountainSelect", 2f));
	}

	/// <summary>The mountain select screen, entered on Elk; the head shows the rank.</summary>
	(MountainClickable[] m, PlayerHeadSelector head, tk2dTextMesh rank, tk2dTextMesh[] footer, tk2dUIScrollableArea scroll) Mountains()
	{
		// Set before the screen wakes, so Elk is the mountain selected on entry.
		ProgressModel.CurrentMountain = Mountain.Elk;
		var container = new GameObject("Container");
		container.transform.parent = Root.transform;
		var m = Shown.Select((name, i) =>
		{
			var c = Add<MountainClickable>(name.ToString(), container);
			c.Mountain = name;
			c.gameObject.AddComponent<BoxCollider2D>();
			// With Elk at x -150, the head is expected above it at (-150, 130, 0).
			c.transform.position = new Vector3(-450 + i * 150, 0, 0);
			Host.Set(c, "PadlockSprite", Add<tk2dSprite>("Padlock", c.gameObject));
			// Host.Set hands back the clickable, so the array holds the mountains in the order of
			// Shown.
			return Host.Set(c, "SelectedSprite", Add<tk2dSprite>("Highlight", c.gameObject));
		}).ToArray();
		var footer = Add<FooterController>("Footer");
		var texts = new[] { Text("MountainNameText", footer.gameObject), Text("TimeText", footer.gameObject) };
		Host.Set(footer, "MountainNameText", texts[0]);
		Host.Set(footer, "TimeText", texts[1]);
		var head = Add<PlayerHeadSelector>("Head");
		var rank = Text("Rank", head.gameObject);
		Host.Set(head, "RankField", rank);
		Host.Set(head, "RankFieldShadow", Text("Shadow", head.gameObject));
		Add<SkeletonAnimation>("Face", head.gameObject).gameObject.AddComponent<SpineSkinController>();
		var scroll = Add<tk2dUIScrollableArea>("Scroll");
		// The content length is the divisor of the scroll value. The expected 240 / 2000 = 0.12
		// reflects Elk's place on the screen.
		scroll.ContentLength = 2000;
		// Later in the scene than the head, whose skin it applies in its Awake.
		var select = Add<MountainSelectController>("Select");
		Host.Set(select, "MountainContainer", container);
		Host.Set(select, "Footer", footer);
		Host.Set(select, "PositionalHead", head);
		Host.Set(select, "ScrollArea", scroll);
		Host.Set(select, "PlayButton", Button("Play", 100));
		Host.Set(select, "BackButton", Button("Back", 300));
		Root.SetActive(true);
		Host.Step(2);
		return (m, head, rank, texts, scroll);
	}

	/// <summary>
	/// A mountain counts only when its flag is set and its highlight renderer is on. The result is
	/// comma-joined, so "Elk" means exactly one is selected.
	/// </summary>
	static string Selected(MountainClickable[] m) => string.Join(",", m.Where(c => c.isSelected && c.transform.Find("Highlight").GetComponent<Renderer>().enabled).Select(c => c.Mountain));

	[Fact]
	public void MountainSelectLocksSelectsAndShowsTheRankOverTheHead()
	{
		// Posts a 0.01 second Elk ghost for another id straight to the server. That time beats the
		// racer's 0.02, so the racer's rank over the head reads "#.2".
		var form = new WWWForm();
		form.AddField("id", 900001);
		form.AddField("mountain", (int)Mountain.Elk);
		form.AddField("time", "0.01");
		form.AddBinaryData("data", new byte[] { 1 });
		var save = new WWW(Constants.SERVER + "saveghosttph.php", form);
		Assert.True(Host.StepUntil(() => save.isDone, 10f));
		Assert.Equal("success", save.text);

		var (m, head, rank, footer, scroll) = Mountains();
		// Only Dragon and Fox are locked with their padlocks showing. Owl stays open although the
		// racer has no time there.
		Assert.Equal(new[] { false, false, false, true, true, false }, m.Select(c => c.locked && c.transform.Find("Padlock").GetComponent<Renderer>().enabled));
		Assert.Equal("Elk", Selected(m));
		Assert.Equal("Elk 00:00:02", Texts(footer));
		Assert.Equal(new Vector3(-150, 130, 0), head.transform.position);
		Assert.Equal(240f / 2000, scroll.Value, 4);
		Assert.True(Host.StepUntil(() => rank.text == "#.2", 10f));

		// Tapping the locked Dragon changes neither the highlight nor the current mountain.
		Host.Tap(m[3].gameObject);
		Assert.Equal(("Elk", Mountain.Elk), (Selected(m), ProgressModel.CurrentMountain));
		Host.Tap(m[5].gameObject);
		// Owl has no best time, so the footer shows a zero time and the rank reads "Unranked".
		Assert.Equal(("Owl", Mountain.Owl, "Owl 00:00:00", "Unranked"), (Selected(m), ProgressModel.CurrentMountain, Texts(footer), rank.text));
		Host.Tap(m[2].gameObject);
		// Back on Elk the rank reads "#.2" at once, without waiting, and its renderer is on.
		Assert.Equal("#.2", rank.text);
		Assert.True(rank.GetComponent<Renderer>().enabled);

		Host.Tap(GameObject.Find("Play"));
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "Leaderboard", 2f));
	}

	[Fact]
	public void AFailedRankFetchHidesTheRankAndBackGoesToTheStable()
	{
		using(ServerDown())
		{
			var rank = Mountains().rank;
			// Only the rank's visibility is waited on. The footer and selection were built before
			// the fetch failed.
			Assert.True(Host.StepUntil(() => !rank.GetComponent<Renderer>().enabled, 10f));
		}

		var loaded = new List<string>();
		// Records each level name loaded from here on, so the Back tap can be checked by name.
		Host.LevelLoaded = loaded.Add;
		Host.Tap(GameObject.Find("Back"));
		Assert.True(Host.StepUntil(() => loaded.Contains("Stable"), 2f));
	}
}
