/*
 * ShopTest gives shop tests their shared parts: an inactive root with input and a camera, a setter
 * for name/value field pairs, buttons placed apart with colliders, and a racer in default items
 * with coins. MarketTests builds the market under that root, activates it and steps two frames. It
 * then taps buttons and reads the texts, the list rows and the wear button's sprite. One test buys
 * a list and checks coins, ownership, events and a restart. The other checks affordability,
 * browsing, list edits, reset and the ad warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static YakSkinItem;
using static YakSkinItemClass;

/// <summary>
/// The shop scenes' parts: a camera with input, buttons set apart on screen, a racer with coins.
/// </summary>
public abstract class ShopTest : GameTest
{
	/// <summary>
	/// Place adds 10 before use, so placed objects sit at x -490, -480 and so on, all at y -300,
	/// each at its own x.
	/// </summary>
	int _x = -500;

	protected ShopTest()
	{
		// xUnit makes a new instance for each test, but statics outlive it. The overlay flag is
		// therefore cleared here before every test.
		SetStatic(typeof(Loading), "isShowing", false);
	}

	protected static GameObject Scene()
	{
		var root = new GameObject("Scene");
		// The root stays inactive so that components added to it wake together when the test
		// activates it.
		root.SetActive(false);
		InputManager input = Make<InputManager>(null, root);
		Set(input, "cam", input.gameObject.AddComponent<Camera>(), "Layer", (LayerMask)(-1));
		return root;
	}

	/// <summary>Sets serialized fields given as name, value, name, value...</summary>
	protected static void Set(Component c, params object[] fields)
	{
		// Reads fields in pairs, name first and value next, so the count must be even.
		for(int i = 0; i < fields.Length; i += 2) Host.Set(c, (string)fields[i], fields[i + 1]);
	}

	protected GameObject Place(GameObject go)
	{
		go.AddComponent<BoxCollider2D>();
		go.transform.position = new Vector3(_x += 10, -300, 0);
		return go;
	}

	protected ClickButton Button(GameObject parent)
	{
		ClickButton b = Make<ClickButton>(null, parent);
		Place(b.gameObject).AddComponent<tk2dSprite>();
		return b;
	}

	/// <summary>A new racer in each class's default item, selected, given the coins.</summary>
	protected static int Racer(int coins)
	{
		var skin = new List<YakSkinItem>();
		foreach(YakSkinItemClass c in Enum.GetValues(typeof(YakSkinItemClass))) skin.AddRange(MarketConstants.GetAllItemsInClass(c, 1));
		NewRacer("Rider", "Yak", Country.France, skin);
		PlayerModel.AddCoins(coins);
		return PlayerModel.id;
	}
}

public class MarketTests : ShopTest
{
	ClickButton _wear, _buy, _reset, _right, _left, _ad, _back, _confirm;
	Dictionary<YakSkinItemClass, GameObject> _tabs = new Dictionary<YakSkinItemClass, GameObject>();
	tk2dTextMesh _class, _label, _price, _total, _purse;
	GameObject _rows, _warning;
	Spine.Skeleton _skeleton;

	/// <summary>The market scene: tabs for four classes, the browser, the list, the buttons.</summary>
	void Market()
	{
		GameObject s = Scene();
		var spine = Make<SpineSkinController>(null, s);
		_skeleton = spine.gameObject.AddComponent<SkeletonAnimation>().skeleton;
		var tabs = Make<MarketItemClassSwitchController>(null, s);
		foreach(YakSkinItemClass c in new[] { PlayerHead, PlayerFaceDetail, PlayerGear, YakHead })
		{
			var tab = Make<MarketSwitchItem>(null, tabs.gameObject);
			Host.Set(tab, "id", c);
			Set(tab.GetComponent<SwitchButton>(), "OnGraphic", Make<tk2dSprite>(null, tab.gameObject), "OffGraphic", Make<tk2dSprite>(null, tab.gameObject));
			_tabs[c] = Place(tab.gameObject);
		}
		var browse = Make<MarketItemBrowseController>(null, s);
		Set(browse, "RightButton", _right = Button(s), "LeftButton", _left = Button(s));

		var row = new GameObject("Row");
		row.SetActive(false);
		var item = row.AddComponent<ShoppingListItem>();
		Set(item, "deleteButton", Button(row), "priceText", Make<tk2dTextMesh>(null, row), "labelText", Make<tk2dTextMesh>(null, row));
		Host.Prefab(row);
		_rows = new GameObject("Rows");
		_rows.transform.parent = s.transform;
		var scroller = Make<ScrollerController>(null, s);
		Set(scroller, "ScrollBar", Make<tk2dUIScrollbar>(null, s), "ScrollableArea", Make<tk2dUIScrollableArea>(null, s), "NuggetDown", Make<tk2dSlicedSprite>(null, s),
			"NuggetUp", Make<tk2dSlicedSprite>(null, s), "Nugget", Make<tk2dSlicedSprite>(null, s));
		var list = Make<ShoppingListController>(null, s);
		Set(list, "ListItemPrefab", item, "TotalCostText", _total = Make<tk2dTextMesh>(null, s), "ContentContainer", _rows, "ScrollControl", scroller);

		var detail = Make<ItemDetailView>(null, s);
		Set(detail, "LabelText", _label = Make<tk2dTextMesh>(null, s), "PriceText", _price = Make<tk2dTextMesh>(null, s));
		_class = Make<ItemDetailController>(null, s).GetComponent<tk2dTextMesh>();
		var warning = Make<AdWarningController>(null, s);
		Host.Set(warning, "ConfirmButton", _confirm = Button(warning.gameObject));
		(_warning = warning.gameObject).SetActive(false);
		Host.Set(Make<PurseController>(null, s), "TextField", _purse = Make<tk2dTextMesh>(null, s));

		Set(Make<MarketController>(null, s), "SpineSkin", spine, "ItemClassSwitchController", tabs, "ItemBrowseController", browse, "ShoppingList", list,
			"ItemDetail", detail, "WearButton", _wear = Button(s), "ResetButton", _reset = Button(s), "BuyButton", _buy = Button(s),
			"BackButton", _back = Button(s), "AdButton", _ad = Button(s), "OwnedSprite", Make<tk2dSprite>(null, s), "AdWarning", _warning,
			"BankModal", new GameObject("Bank"));
		s.SetActive(true);
		Host.Step(2);
	}

	void Tap(params object[] targets)
	{
		// Accepts GameObjects or Components; anything else fails the cast to Component.
		foreach(object t in targets) Host.Tap(t as GameObject ?? ((Component)t).gameObject);
	}

	string[] Rows()
	{
		// The asserts read index 1 of each row's text meshes as the item's label.
		return _rows.GetComponentsInChildren<ShoppingListItem>().Select(r => r.GetComponentsInChildren<tk2dTextMesh>()[1].text).ToArray();
	}

	string WearSprite()
	{
		// The sprite name tells the wear button's mode: "market_add-btn" adds the item to the
		// list, and "market_equip-btn" wears an item already owned.
		return _wear.GetComponent<tk2dSprite>().CurrentSprite.name;
	}

	[Fact]
	public void BuyingTheListPaysOwnsWearsAndSavesItThenBackLeavesForStable()
	{
		Boot();
		// Starts with 3700 coins; paying the list total of 3200 leaves the 500 checked after
		// buying.
		int id = Racer(3700);
		ServicesTests.SignInOnStable();
		Application.LoadLevel("Market");
		string loaded = null;
		// The hook is set after Market was loaded, so only later loads are recorded, such as
		// Stable after Back.
		Host.LevelLoaded = level => loaded = level;
		Market();
		Assert.Equal(new[] { "Hair", "Default", "0" }, new[] { _class.text, _label.text, _price.text });
		Tap(_right);
		Assert.Equal(new[] { "Mohawk", "300", "market_add-btn", "mohawk_hair" }, new[] { _label.text, _price.text, WearSprite(), _skeleton.FindSlot("slot_rider_hair").attachment.Name });

		// Each tab is chosen, then browsed one step and worn. This lists boots, a yak head, a hair
		// and a face detail, four rows in all.
		Tap(_tabs[PlayerGear], _right, _wear, _tabs[YakHead], _right, _wear, _tabs[PlayerHead], _left, _wear, _tabs[PlayerFaceDetail], _left, _wear);
		Assert.Equal(new[] { "Facial Detail", "cowboy_hair", "moustache_beard" }, new[] { _class.text, _skeleton.FindSlot("slot_rider_hair").attachment.Name, _skeleton.FindSlot("slot_rider_beard").attachment.Name });
		Assert.Equal(new[] { "RobotBoots", "Robot", "Cowboy", "Moustache", "3200" }, Rows().Append(_total.text));
		Tap(_buy);
		Assert.Equal((500, true), (PlayerModel.coins, PlayerModel.OwnsItem(PlayerGear_RobotBoots) && PlayerModel.skin.Contains(YakHead_Robot)));
		// One ProductPurchased hit is sent for each of the four items bought.
		Assert.Equal(4, GoogleAnalytics.Hits.Count(h => h.Action == "ProductPurchased"));
		// WildBill, RobotSquad and PussInBoots for the new skin, ImpulseBuy for the transaction's total.
		Assert.Equal(new[] { "ACHIEVEMENT_ID_18", "ACHIEVEMENT_ID_22", "ACHIEVEMENT_ID_23", "ACHIEVEMENT_ID_25" }, GooglePlayGames.PlayGamesPlatform.Reports.Select(r => r.Id).Order());
		Assert.True(Rows().Length == 0 && !_buy.isEnabled);

		// The tab opens on the boots worn; the default pair, owned, is worn at once.
		Tap(_tabs[PlayerGear]);
		Assert.Equal("RobotBoots", _label.text);
		Tap(_left);
		Assert.Equal("market_equip-btn", WearSprite());
		Tap(_wear);
		Assert.True(PlayerModel.skin.Contains(PlayerGear_Default) && !PlayerModel.skin.Contains(PlayerGear_RobotBoots) && !_wear.isEnabled);

		Tap(_back);
		Assert.True(Host.StepUntil(() => loaded == "Stable", 10f));
		// A restart finds the racer as bought and worn.
		Restart();
		PlayerService.SelectPlayer(id);
		Assert.Equal((500, true), (PlayerModel.coins, PlayerModel.OwnsItem(PlayerGear_RobotBoots) && PlayerModel.skin.Contains(YakHead_Robot) && PlayerModel.skin.Contains(PlayerGear_Default)));
	}

	[Fact]
	public void BuyingNeedsAnAffordableListBrowsingWrapsAndTheAdWarnsOnce()
	{
		// Starts with 2000 coins, less than the 2100 total built below, so Buy stays disabled
		// until a row is deleted.
		Racer(2000);
		Market();
		Assert.False(_buy.isEnabled);
		Tap(_left);
		Assert.Equal("Cowboy", _label.text);
		Tap(_right);
		Assert.Equal("Default", _label.text);

		// An item of a listed class replaces the listed one.
		Tap(_right, _wear, _right, _wear);
		Assert.Equal(("Ninja", false), (Rows().Single(), _wear.isEnabled));
		Tap(_tabs[YakHead], _right, _wear);
		Assert.Equal(("2100", false, false), (_total.text, _total.color == Color.white, _buy.isEnabled));
		Tap(_rows.GetComponentInChildren<ClickButton>());
		Assert.Equal(("Robot", true, true), (Rows().Single(), _total.color == Color.white, _buy.isEnabled));
		Tap(_reset);
		Assert.True(Rows().Length == 0 && !_buy.isEnabled);

		Tap(_ad);
		Assert.True(_warning.activeSelf && Advertisement.Shown.Count == 0);
		Tap(_confirm);
		// The first ad tap only shows the warning. Confirming hides it, stores SeenAdWarning and
		// shows the ad.
		Assert.Equal((false, 1, 1), (_warning.activeSelf, PlayerPrefs.GetInt("SeenAdWarning"), Advertisement.Shown.Count));
		Tap(_ad);
		// The second tap shows an ad with no warning, and the coins rise from 2000 to 2200.
		Assert.Equal((false, 2, 2200), (_warning.activeSelf, Advertisement.Shown.Count, PlayerModel.coins));
		Host.StepSeconds(2);
		// The purse text catches up after the steps and shows the amount with a thousands
		// separator.
		Assert.Equal("2,200", _purse.text);
	}
}
