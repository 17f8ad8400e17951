using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RacerTests : GameTest
{
	static readonly Color Hair = new Color(0.1f, 0.2f, 0.3f, 1f);

	static List<YakSkinItem> Skin() => new List<YakSkinItem> { YakSkinItem.PlayerHead_Default, YakSkinItem.PlayerEyes_Default };

	/// <summary>A new racer in the skin given (else the default head and eyes), black-furred, with the hair colour.</summary>
	static void New(string rider, string yak, Country country, List<YakSkinItem> skin = null) => NewRacer(rider, yak, country, skin ?? Skin(), Hair, Color.black);

	/// <summary>A new start (prefs read again, service built anew); wiped first: another device.</summary>
	void Restart(bool wipe = false)
	{
		if(wipe) File.Delete(PrefsPath);
		PlayerPrefs.Reload();
		new PlayerService();
	}

	/// <summary>Creates a racer and registers it as the finish panel does; answers the id assigned.</summary>
	static int Register(string rider)
	{
		New(rider, "Yak", Country.Norway);
		Probe.Log.Clear();
		Probe.On(PlayerService.ON_PLAYER_CREATED_START, "start");
		Probe.On(PlayerService.ON_PLAYER_CREATED, "created");
		Probe.On(PlayerService.ON_PLAYER_ID_ASSIGNED, "id");
		Coroutiner.StartCoroutine(PlayerService.AssignLocalPlayerID(PlayerModel.riderName, PlayerModel.yakName, PlayerModel.nationality, PlayerModel.skin, PlayerModel.colors));
		Assert.True(Host.StepUntil(() => Probe.Log.Count == 3, 10f));
		string id = Probe.Log[2].Substring(2);
		Assert.Equal(new[] { "start", "created" + id, "id" + id }, Probe.Log);
		return int.Parse(id);
	}

	static ClickButton Button(string name, GameObject parent, float y)
	{
		var b = Make<ClickButton>(name, parent);
		b.gameObject.AddComponent<BoxCollider2D>();
		b.transform.position = new Vector3(300, y, 0);
		return b;
	}

	static void Input()
	{
		Loading.isShowing = false;
		var cam = Make<Camera>("Camera");
		var input = Make<InputManager>("Input");
		Host.Set(input, "cam", cam);
		Host.Set(input, "Layer", (LayerMask)(-1));
		cam.gameObject.SetActive(true);
		input.gameObject.SetActive(true);
	}

	[Fact]
	public void ACreatedRacerIsStoredSelectedAndKeptAfterARestart()
	{
		Restart();
		New("Ann", "Bo", Country.Spain);
		int ann = PlayerModel.id;
		Assert.True(ann < -3 && PlayerModel.initiated);
		Assert.Same(PlayerModel.instance, PlayerProfileService.PlayerObj);
		PlayerModel.AddCoins(40);
		PlayerModel.HasSetNewRecord(Mountain.Eagle, 50f);
		PlayerModel.AddDeath(Death.HitHead);
		PlayerModel.AddDeath(Death.HitHead);
		PlayerModel.AddDeath(Death.BoxCollision);
		PlayerModel.OnGameComplete(2);
		New("Cy", "Di", Country.Italy, new List<YakSkinItem>());
		Assert.Equal((ann - 1, 0), (PlayerModel.id, PlayerModel.coins));

		Restart();
		Assert.Equal(new[] { ann, ann - 1 }, PlayerService.GetPlayerIDs());
		PlayerService.SelectPlayer(ann);
		Assert.Equal((ann, "Ann", "Bo", Country.Spain), (PlayerModel.id, PlayerModel.riderName, PlayerModel.yakName, PlayerModel.nationality));
		Assert.Equal(Skin(), PlayerModel.skin);
		Assert.True(PlayerModel.OwnsItem(YakSkinItem.PlayerEyes_Default));
		Assert.Equal((Hair, Hair, Color.black), (PlayerModel.hairColor, PlayerModel.colors[YakSkinItemClass.PlayerHair], PlayerModel.furColor));
		Assert.Equal((40, 50f, 2, 3, 2), (PlayerModel.coins, PlayerModel.GetRecord(Mountain.Eagle), PlayerModel.PlayerDeaths(Death.HitHead), PlayerModel.TotalDeaths(), PlayerModel.HasSeenEnding));
	}

	[Fact]
	public void ChoosingASwatchShowsAndReportsItsColour()
	{
		Input();
		var swatch = Make<SwatchView>("Swatch");
		swatch.gameObject.AddComponent<BoxCollider2D>();
		foreach(string f in new[] { "BorderSprite", "BorderShadowSprite", "SwatchSprite", "SwatchShadow" })
			Host.Set(swatch, f, Make<tk2dSprite>(f, swatch.gameObject));
		Host.Prefab(swatch.gameObject);
		var swatches = Make<SwatchController>("Swatches");
		Host.Set(swatches, "SwatchPrefab", swatch);
		Host.Set(swatches, "SwatchColors", new[] { Color.black, Hair });
		var indicator = Make<ColorIndicator>("Indicator");
		var sprite = indicator.gameObject.AddComponent<tk2dSprite>();
		Host.Set(indicator, "Swatches", swatches);
		Probe.Log.Clear();
		Probe.On(ColorIndicator.ON_COLOR_UPDATE, "colour");
		swatches.gameObject.SetActive(true);
		indicator.gameObject.SetActive(true);
		Host.Step(2);
		Assert.Equal(Color.black, sprite.color);

		Host.Tap(GameObject.Find("Swatch Item 1"));
		Assert.Equal(Hair, sprite.color);
		Assert.Equal(new[] { "colour" + Color.black, "colour" + Hair }, Probe.Log);
	}

	[Fact]
	public void TheListShowsARowPerRacerAndChoosingAnotherSelectsIt()
	{
		Restart();
		New("Ann", "Bo", Country.Spain);
		int ann = PlayerModel.id;
		New("Cy", "Di", Country.Italy);
		Input();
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
		Host.Tap(GameObject.Find("Select"));
		Host.Step(2);

		Assert.Null(GameObject.Find("PlayerObj Item 2"));
		var them = GameObject.Find("PlayerObj Item 0");
		var you = GameObject.Find("PlayerObj Item 1");
		Assert.Equal("Ann + Bo", them.GetComponentInChildren<tk2dTextMesh>().text);
		Assert.Equal("Italy", you.transform.Find("Flag").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Equal("leaderboard_plaque_you", you.GetComponent<tk2dSprite>().CurrentSprite.name);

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
		Assert.True(id > 0);
		Assert.Equal(new[] { id }, PlayerService.GetPlayerIDs());
		PlayerService.SelectPlayer(id);
		PlayerModel.AddCoins(9);
		Restart();
		PlayerService.SelectPlayer(id);
		Assert.Equal(("Eve", 9), (PlayerModel.riderName, PlayerModel.coins));

		using(ServerDown()) Assert.Equal(0, Register("Fay"));
		Assert.Equal(new[] { id, -4 }, PlayerService.GetPlayerIDs());
	}

	[Fact]
	public void SavePlayerDataNotifiesOnlyWhenAskedAndReachesTheServer()
	{
		Restart();
		int id = Register("Gil");
		PlayerService.SelectPlayer(id);
		var worn = new List<YakSkinItem> { YakSkinItem.PlayerHat_Tiara, YakSkinItem.PlayerHat_Cowboy };
		PlayerModel.UpdateSkin(worn, 0);
		Probe.Log.Clear();
		Probe.On(PlayerService.ON_PLAYER_UPDATE_START, "start");
		Probe.On(PlayerService.ON_PLAYER_UPDATED, "updated");
		PlayerService.SavePlayerData(id, false);
		Host.StepSeconds(0.5f);
		Assert.Empty(Probe.Log);

		PlayerService.SavePlayerData(id, true);
		Assert.True(Host.StepUntil(() => Probe.Log.Count == 2, 10f));
		Assert.Equal(new[] { "start", "updatedTrue" }, Probe.Log);

		Restart(true);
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
		PlayerService.GetPlayers(new List<int> { ann, ben, 999999 });
		Assert.True(Host.StepUntil(() => Probe.Log.Count == 2, 10f));
		Host.Step(5);
		Assert.Equal(new[] { "started", "completed" }, Probe.Log);
		Assert.True(PlayerService.isCached(ann) && PlayerService.isCached(ben));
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
		Assert.Equal(new[] { "coins50", "coins25" }, Probe.Log);

		PlayerModel.UpdateSkin(new List<YakSkinItem> { YakSkinItem.PlayerHead_Default, YakSkinItem.PlayerHat_Tiara }, 30);
		Assert.Equal(45, PlayerModel.coins);
		Assert.True(PlayerModel.OwnsItem(YakSkinItem.PlayerHat_Tiara) && PlayerModel.OwnsItem(YakSkinItem.PlayerEyes_Default) && !PlayerModel.OwnsItem(YakSkinItem.PlayerHat_Cowboy));
		Assert.Equal(new[] { YakSkinItem.PlayerHead_Default, YakSkinItem.PlayerHat_Tiara }, PlayerModel.skin);

		Assert.Equal(0f, PlayerModel.GetRecord(Mountain.Elk));
		Assert.Equal(new[] { true, false, false }, new[] { 50f, 55f, 50f }.Select(t => PlayerModel.HasSetNewRecord(Mountain.Elk, t)));
		Assert.Equal(50f, PlayerModel.GetRecord(Mountain.Elk));
		Assert.True(PlayerModel.HasSetNewRecord(Mountain.Elk, 45f));
		Assert.Equal(45f, PlayerModel.GetRecord(Mountain.Elk));
	}
}
