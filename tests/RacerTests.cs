/*
 * Checks how racers are made, stored, selected, registered with the server, saved, looked up as
 * rivals, and how their coins, skins and records change. New makes a racer with a fixed hair
 * colour and black fur, and Register creates one and registers it through PlayerService while
 * probes write tagged signals into Probe.Log. Profile and the list test build their screens from
 * parts under the screen's controller, with a camera and input so taps reach colliders. Restart
 * between steps shows what survives a restart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RacerTests : GameTest
{
	/// <summary>
	/// A colour unlike the white and black swatches, so it can be traced from a swatch tap to the
	/// preview and the stored racer.
	/// </summary>
	static readonly Color Hair = new Color(0.1f, 0.2f, 0.3f, 1f);

	/// <summary>
	/// A new list on each call, so no caller shares it.
	/// </summary>
	static List<YakSkinItem> Skin() => new List<YakSkinItem> { YakSkinItem.PlayerHead_Default, YakSkinItem.PlayerEyes_Default };

	/// <summary>A new racer in the skin given (else the default head and eyes), black-furred, with the hair colour.</summary>
	static void New(string rider, string yak, Country country, List<YakSkinItem> skin = null) => NewRacer(rider, yak, country, skin ?? Skin(), Hair, Color.black);

	/// <summary>Creates a racer and registers it as the finish panel does; answers the id assigned.</summary>
	static int Register(string rider)
	{
		New(rider, "Yak", Country.Norway);
		// Cleared, so the next three entries are this registration's.
		Probe.Log.Clear();
		Probe.On(PlayerService.ON_PLAYER_CREATED_START, "start");
		Probe.On(PlayerService.ON_PLAYER_CREATED, "created");
		Probe.On(PlayerService.ON_PLAYER_ID_ASSIGNED, "id");
		Coroutiner.StartCoroutine(PlayerService.AssignLocalPlayerID(PlayerModel.riderName, PlayerModel.yakName, PlayerModel.nationality, PlayerModel.skin, PlayerModel.colors));
		Assert.True(Host.StepUntil(() => Probe.Log.Count == 3, 10f));
		// The third entry is "id" plus the number; Substring(2) drops the tag, so "id42" gives
		// "42".
		string id = Probe.Log[2].Substring(2);
		// Start, created and id must come in that order, the last two with the same id.
		Assert.Equal(new[] { "start", "created" + id, "id" + id }, Probe.Log);
		return int.Parse(id);
	}

	/// <summary>
	/// A collider-backed button at x 300 and the height given.
	/// </summary>
	static ClickButton Button(string name, GameObject parent, float y)
	{
		var b = Make<ClickButton>(name, parent);
		b.gameObject.AddComponent<BoxCollider2D>();
		b.transform.position = new Vector3(300, y, 0);
		return b;
	}

	static void Input()
	{
		// The loading flag is cleared, and the camera and input are activated, so taps reach
		// colliders.
		Loading.isShowing = false;
		var cam = Make<Camera>("Camera");
		var input = Make<InputManager>("Input");
		Host.Set(input, "cam", cam);
		Host.Set(input, "Layer", (LayerMask)(-1));
		cam.gameObject.SetActive(true);
		input.gameObject.SetActive(true);
	}

	/// <summary>
	/// The Profile scene: the naming panel, the flag and its country grid, the hair, skin, fur and bone
	/// swatch groups with their indicators, the preview and Done, as children of the screen's controller.
	/// </summary>
	static (tk2dUITextInput[], SwatchController[], Spine.Skeleton) Profile()
	{
		Input();
		var profile = Make<ProfileController>("Profile");
		GameObject root = profile.gameObject;
		var naming = Make<NamingPanelView>("Naming", root).gameObject.AddComponent<TextInputController>();
		var inputs = new[] { Make<tk2dUITextInput>("RiderInput", root), Make<tk2dUITextInput>("YakInput", root) };
		Host.Set(naming, "Inputs", inputs);
		// The naming buttons at heights 600, 500 and 400.
		foreach(var (f, y) in new[] { ("RiderNameButton", 600), ("YakNameButton", 500), ("DismissButton", 400) }) Host.Set(naming, f, Button(f, root, y));
		var cursor = Make<InputTextCursor>("Cursor", root);
		Host.Set(cursor, "CursorRenderer", cursor.gameObject.AddComponent<MeshRenderer>());

		var flag = Button("Flag", root, 300);
		var indicator = flag.gameObject.AddComponent<CountryIndicatorView>();
		Host.Set(indicator, "FlagSprite", flag.gameObject.AddComponent<tk2dSprite>());
		var country = Make<CountrySelectView>("Country");
		country.gameObject.AddComponent<tk2dSprite>();
		country.gameObject.AddComponent<BoxCollider2D>();
		Host.Set(country, "CountryNameText", Make<tk2dTextMesh>("Name", country.gameObject));
		// The country view is turned into the grid's prefab; the grid sits at x -1000.
		Host.Prefab(country.gameObject);
		var grid = Make<CountrySelectController>("Countries", root);
		grid.transform.position = new Vector3(-1000, 0, 0);
		Host.Set(grid, "CountryPrefab", country);
		Host.Set(grid, "CloseButton", Button("CloseCountries", grid.gameObject, -300));

		var swatch = Make<SwatchView>("Swatch");
		swatch.gameObject.AddComponent<BoxCollider2D>();
		foreach(string f in new[] { "BorderSprite", "BorderShadowSprite", "SwatchSprite", "SwatchShadow" })
			Host.Set(swatch, f, Make<tk2dSprite>(f, swatch.gameObject));
		// The swatch is turned into a prefab; each group holds white, black and Hair, at x 1000
		// and y 0, 200, 400 and 600.
		Host.Prefab(swatch.gameObject);
		var groups = new[] { YakSkinItemClass.PlayerHair, YakSkinItemClass.PlayerSkin, YakSkinItemClass.YakFur, YakSkinItemClass.YakBones }.Select((c, i) =>
		{
			var group = Make<SwatchController>(c.ToString(), root);
			group.transform.position = new Vector3(1000, 200 * i, 0);
			Host.Set(group, "SwatchPrefab", swatch);
			Host.Set(group, "SwatchColors", new[] { Color.white, Color.black, Hair });
			Host.Set(group, "AssociatedClass", c);
			var shown = Make<ColorIndicator>(c + "Indicator", root);
			shown.gameObject.AddComponent<tk2dSprite>();
			Host.Set(shown, "Swatches", group);
			return group;
		}).ToArray();
		var preview = Make<CustomiseYakView>("Preview", root);
		var skeleton = preview.gameObject.AddComponent<SkeletonAnimation>();
		// The head attachment is set so the test can check that tinting keeps it.
		skeleton.skeleton.SetAttachment("slot_rider_head", "rider_head");
		Host.Set(preview, "skeletonAnimation", skeleton);

		Host.Set(profile, "RiderNameInput", inputs[0]);
		Host.Set(profile, "YakNameInput", inputs[1]);
		Host.Set(profile, "FlagButton", flag);
		Host.Set(profile, "CountryIndicator", indicator);
		Host.Set(profile, "CountrySelect", grid);
		Host.Set(profile, "Swatches", groups);
		Host.Set(profile, "Preview", preview);
		Host.Set(profile, "DoneButton", Button("Done", root, -500));
		root.SetActive(true);
		// Three steps let the screen build its grids and preview.
		Host.Step(3);
		return (inputs, groups, skeleton.skeleton);
	}

	/// <summary>Focuses the field through its button and types the name on the keyboard.</summary>
	static void Type(string button, tk2dUITextInput input, string name)
	{
		// The tap focuses the field before the keyboard text is set; the step takes the text in.
		Host.Tap(GameObject.Find(button));
		input.keyboard.text = name;
		Host.Step();
	}

	static Color Tint(Spine.Skeleton skeleton, string slot)
	{
		Spine.Slot s = skeleton.FindSlot(slot);
		// Alpha is fixed at 1, so only the slot's colour is compared.
		return new Color(s.R, s.G, s.B, 1f);
	}

	[Fact]
	public void TheProfileScreenMakesTheRacerWhichIsStoredSelectedAndKeptAfterARestart()
	{
		Boot();
		Application.LoadLevel("Profile");
		Host.Step();
		var (inputs, groups, preview) = Profile();
		Assert.NotEqual("", GameObject.Find("Flag").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Equal("default_hair", preview.FindSlot("slot_rider_hair").attachment.Name);
		// With only the rider named, Done keeps the Profile screen and stores no racer.
		Type("RiderNameButton", inputs[0], "Ann");
		Host.Tap(GameObject.Find("Done"));
		Host.Step(3);
		Assert.Equal("Profile", Application.loadedLevelName);
		Assert.Empty(PlayerService.GetPlayerIDs());

		Type("YakNameButton", inputs[1], "Bo");
		Host.Tap(GameObject.Find("Flag"));
		// Country Item 8 is Spain; choosing it shows the flag and closes the grid.
		Host.Tap(GameObject.Find("Country Item 8"));
		Assert.Equal("Spain", GameObject.Find("Flag").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Null(GameObject.Find("Countries"));
		// Item 2 is the third colour: Hair for the rider's hair, black (item 1) for the fur, Hair
		// for the skin; so the hair slot is Hair, the yak's head black and the rider's head Hair.
		Host.Tap(groups[0].transform.Find("Swatch Item 2").gameObject);
		Host.Tap(groups[2].transform.Find("Swatch Item 1").gameObject);
		Host.Tap(groups[1].transform.Find("Swatch Item 2").gameObject);
		Assert.Equal((Hair, Color.black, Hair), (Tint(preview, "slot_rider_hair"), Tint(preview, "slot_head"), Tint(preview, "slot_rider_head")));
		Assert.Equal("rider_head", preview.FindSlot("slot_rider_head").attachment.Name);
		Assert.Equal(Hair, GameObject.Find("PlayerHairIndicator").GetComponent<tk2dSprite>().color);
		Host.Tap(GameObject.Find("Done"));
		// With both names set, Done stores the racer and moves to Stable.
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "Stable", 2f));

		int ann = PlayerModel.id;
		// The racer gets a local id below -3 and becomes the profile service's player.
		Assert.True(ann < -3 && PlayerModel.initiated);
		Assert.Same(PlayerModel.instance, PlayerProfileService.PlayerObj);
		// 30 coins, a tiara for 0, 10 more: 40 coins; a 50 s record on Eagle; two head hits and
		// one box death, three in all.
		PlayerModel.AddCoins(30);
		PlayerModel.UpdateSkin(new List<YakSkinItem> { YakSkinItem.PlayerHead_Tiara }, 0);
		PlayerModel.AddCoins(10);
		PlayerModel.HasSetNewRecord(Mountain.Eagle, 50f);
		PlayerModel.AddDeath(Death.HitHead);
		PlayerModel.AddDeath(Death.HitHead);
		PlayerModel.AddDeath(Death.BoxCollision);
		PlayerModel.OnGameComplete(2);
		// The next racer gets the next local id down, ann - 1, and starts with 0 coins.
		New("Cy", "Di", Country.Italy, new List<YakSkinItem>());
		Assert.Equal((ann - 1, 0), (PlayerModel.id, PlayerModel.coins));

		Restart();
		// After a restart both racers are stored, in order of creation.
		Assert.Equal(new[] { ann, ann - 1 }, PlayerService.GetPlayerIDs());
		PlayerService.SelectPlayer(ann);
		Assert.Equal((ann, "Ann", "Bo", Country.Spain), (PlayerModel.id, PlayerModel.riderName, PlayerModel.yakName, PlayerModel.nationality));
		Assert.Equal(new[] { YakSkinItem.PlayerHead_Tiara }, PlayerModel.skin);
		Assert.True(PlayerModel.OwnsItem(YakSkinItem.PlayerEyes_Default) && PlayerModel.OwnsItem(YakSkinItem.PlayerHead_Tiara));
		Assert.Equal((Hair, Hair, Color.black), (PlayerModel.hairColor, PlayerModel.colors[YakSkinItemClass.PlayerHair], PlayerModel.furColor));
		Assert.Equal((40, 50f, 2, 3, 2), (PlayerModel.coins, PlayerModel.GetRecord(Mountain.Eagle), PlayerModel.PlayerDeaths(Death.HitHead), PlayerModel.TotalDeaths(), PlayerModel.HasSeenEnding));
	}

	[Fact]
	public void TheListShowsARowPerRacerAndChoosingAnotherSelectsIt()
	{
		Restart();
		New("Ann", "Bo", Country.Spain);
		int ann = PlayerModel.id;
		New("Cy", "Di", Country.Italy);
		Input();
		// A SceneManager lets the list's choice load Stable.
		Make<SceneManager>().gameObject.SetActive(true);

		var row = Make<DemoPlayerSelectView>("Row");
		row.gameObject.AddComponent<tk2dSprite>();
		row.gameObject.AddComponent<ClickButton>();
		row.gameObject.AddComponent<BoxCollider2D>();
		var flag = Make<CountryIndicatorView>("Flag", row.gameObject);
		Host.Set(flag, "FlagSprite", flag.gameObject.AddComponent<tk2dSprite>());
		Host.Set(row, "NameField", Make<tk2dTextMesh>("Name", row.gameObject));
		Host.Set(row, "CountryView", flag);
		Host.Set(row, "SpineSkin", Make<SkeletonAnimation>("Head", row.gameObject).gameObject.AddComponent<SpineSkinController>());
		Host.Prefab(row.gameObject);

		var boot = Make<DemoBootController>("DemoBoot");
		var list = Make<DemoPlayerSelectController>("List", boot.gameObject);
		Host.Set(list, "PlayerPrefab", row);
		Host.Set(list, "ScrollArea", list.gameObject.AddComponent<tk2dUIScrollableArea>());
		Host.Set(list, "ContentContainer", new GameObject("Content"));
		Host.Set(list, "CloseButton", Button("Close", list.gameObject, 0));
		Host.Set(list, "AddRacerButton", Button("Add", list.gameObject, -100));
		Host.Set(boot, "SelectButton", Button("Select", boot.gameObject, 200));
		Host.Set(boot, "CreateButton", Button("Create", boot.gameObject, 300));
		Host.Set(boot, "CloseButton", Button("CloseList", boot.gameObject, 400));
		Host.Set(boot, "PlayerSelectPanel", list.gameObject);
		boot.gameObject.SetActive(true);
		// Select opens the list, which makes one row per stored racer.
		Host.Tap(GameObject.Find("Select"));
		Host.Step(2);

		// Only two rows: item 0 is Ann's, and item 1 is the selected Cy's, with the "you" plaque
		// and Italy's flag.
		Assert.Null(GameObject.Find("PlayerObj Item 2"));
		var them = GameObject.Find("PlayerObj Item 0");
		var you = GameObject.Find("PlayerObj Item 1");
		Assert.Equal("Ann + Bo", them.GetComponentInChildren<tk2dTextMesh>().text);
		Assert.Equal("Italy", you.transform.Find("Flag").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Equal("leaderboard_plaque_you", you.GetComponent<tk2dSprite>().CurrentSprite.name);

		// Tapping the selected row keeps it; tapping Ann's selects her and moves to Stable.
		Host.Tap(you);
		Assert.Equal(ann - 1, PlayerModel.id);
		Host.Tap(them);
		Assert.Equal((ann, "Ann"), (PlayerModel.id, PlayerModel.riderName));
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == "Stable", 2f));
	}

	[Fact]
	public void RegisteringKeepsTheRacerUnderTheServerIdAndAFailureAnswersZero()
	{
		Restart();
		int id = Register("Eve");
		// The server's id is positive, and the racer is stored under it alone.
		Assert.True(id > 0);
		Assert.Equal(new[] { id }, PlayerService.GetPlayerIDs());
		PlayerService.SelectPlayer(id);
		PlayerModel.AddCoins(9);
		Restart();
		PlayerService.SelectPlayer(id);
		// The coins saved before the restart come back with the racer.
		Assert.Equal(("Eve", 9), (PlayerModel.riderName, PlayerModel.coins));

		// With the server down, registration answers 0 and the racer is kept under the next local
		// id, -4 after this restart.
		using(ServerDown()) Assert.Equal(0, Register("Fay"));
		Assert.Equal(new[] { id, -4 }, PlayerService.GetPlayerIDs());
	}

	[Fact]
	public void SavePlayerDataNotifiesOnlyWhenAskedAndReachesTheServer()
	{
		Restart();
		int id = Register("Gil");
		PlayerService.SelectPlayer(id);
		var worn = new List<YakSkinItem> { YakSkinItem.PlayerHead_Tiara, YakSkinItem.PlayerHead_Cowboy };
		PlayerModel.UpdateSkin(worn, 0);
		Probe.Log.Clear();
		Probe.On(PlayerService.ON_PLAYER_UPDATE_START, "start");
		Probe.On(PlayerService.ON_PLAYER_UPDATED, "updated");
		// Saving without notify sends no signal within 0.5 s; with it, start and then updated with
		// true.
		PlayerService.SavePlayerData(id, false);
		Host.StepSeconds(0.5f);
		Assert.Empty(Probe.Log);

		PlayerService.SavePlayerData(id, true);
		Assert.True(Host.StepUntil(() => Probe.Log.Count == 2, 10f));
		Assert.Equal(new[] { "start", "updatedTrue" }, Probe.Log);

		Restart(true);
		// After a restart the server's copy holds the skin worn.
		PlayerService.GetPlayers(new List<int> { id });
		Assert.True(Host.StepUntil(() => PlayerService.isCached(id), 10f));
		Assert.Equal(worn, PlayerService.GetSkin(id));

		// Not registered yet: stored locally only, and the market may still leave.
		New("Hal", "Yak", Country.France);
		Probe.Log.Clear();
		PlayerService.SavePlayerData(PlayerModel.id, true);
		Assert.True(Host.StepUntil(() => Probe.Log.Count == 2, 10f));
		Assert.Equal(new[] { "start", "updatedTrue" }, Probe.Log);
	}

	[Fact]
	public void GetPlayersCachesRivalsFromTheServer()
	{
		Restart();
		int ann = Register("Ann"), ben = Register("Ben");
		Restart(true);
		Probe.Log.Clear();
		Probe.On(PlayerService.ON_PLAYER_REQUEST_QUEUE_STARTED, "started");
		Probe.On(PlayerService.ON_PLAYER_REQUEST_QUEUE_COMPLETED, "completed");
		// One unknown id among two real ones: the queue still starts and completes once.
		PlayerService.GetPlayers(new List<int> { ann, ben, 999999 });
		Assert.True(Host.StepUntil(() => Probe.Log.Count == 2, 10f));
		// Extra steps, so a late duplicate signal would show in the log.
		Host.Step(5);
		Assert.Equal(new[] { "started", "completed" }, Probe.Log);
		Assert.True(PlayerService.isCached(ann) && PlayerService.isCached(ben));
		// The unknown id is not cached, while both real racers are, with the names, country, skin
		// and colours they registered with.
		Assert.False(PlayerService.isCached(999999));
		Assert.Equal(("Ben", "Yak", Country.Norway), (PlayerService.GetRiderName(ben), PlayerService.GetYakName(ben), PlayerService.GetNationality(ben)));
		Assert.Equal(Skin(), PlayerService.GetSkin(ann));
		Assert.Equal((Hair, Color.black), (PlayerService.GetHairColor(ann), PlayerService.GetFurColor(ann)));
	}

	[Fact]
	public void CoinsSkinCostAndRecords()
	{
		Restart();
		New("Ivy", "Jo", Country.Mongolia);
		Probe.Log.Clear();
		Probe.On(PlayerModel.ON_COINS_INCREASED, "coins");
		PlayerModel.AddCoins(50);
		PlayerModel.AddCoins(25);
		// Each addition is logged with its amount.
		Assert.Equal(new[] { "coins50", "coins25" }, Probe.Log);

		// A skin costing 30 leaves 75 - 30 = 45; the tiara becomes owned and the default eyes stay
		// owned.
		PlayerModel.UpdateSkin(new List<YakSkinItem> { YakSkinItem.PlayerHead_Default, YakSkinItem.PlayerHead_Tiara }, 30);
		Assert.Equal(45, PlayerModel.coins);
		Assert.True(PlayerModel.OwnsItem(YakSkinItem.PlayerHead_Tiara) && PlayerModel.OwnsItem(YakSkinItem.PlayerEyes_Default) && !PlayerModel.OwnsItem(YakSkinItem.PlayerHead_Cowboy));
		Assert.Equal(new[] { YakSkinItem.PlayerHead_Default, YakSkinItem.PlayerHead_Tiara }, PlayerModel.skin);

		// No record gives 0; 50 is a record, while 55 (slower) and 50 (equal) are not.
		Assert.Equal(0f, PlayerModel.GetRecord(Mountain.Elk));
		Assert.Equal(new[] { true, false, false }, new[] { 50f, 55f, 50f }.Select(t => PlayerModel.HasSetNewRecord(Mountain.Elk, t)));
		Assert.Equal(50f, PlayerModel.GetRecord(Mountain.Elk));
		// 45 beats 50 and becomes the record.
		Assert.True(PlayerModel.HasSetNewRecord(Mountain.Elk, 45f));
		Assert.Equal(45f, PlayerModel.GetRecord(Mountain.Elk));
	}
}
