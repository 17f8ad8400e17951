/*
 * Tests the coin shop. Bank builds an inactive scene holding the loading overlay, an inactive coin
 * item view registered as a prefab, a controller that fills the scene with copies of it, and the
 * bank controller. It then activates the scene, steps two frames and returns the views in reading
 * order. The first test checks the listed packs, their layout, an unpaid tap and which purchases
 * pay. The second checks the currency list fetched from the server, stored, and read back after a
 * reset.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class BankTests : ShopTest
{
	/// <summary>
	/// Keeps the overlay's text mesh so the test can read the message shown during a purchase.
	/// </summary>
	tk2dTextMesh _loading;

	/// <summary>The coin shop in a scene with the loading overlay; its items' views by place.</summary>
	CoinItemView[] Bank()
	{
		GameObject s = Scene();
		Set(Make<Loading>(null, s), "animation", Make<MeshRenderer>(null, s).gameObject.AddComponent<tk2dSpriteAnimator>(), "bg", Make<tk2dSprite>(null, s),
			"text", _loading = Make<tk2dTextMesh>(null, s));
		var view = new GameObject("CoinItem");
		view.SetActive(false);
		var item = view.AddComponent<CoinItemView>();
		Set(item, "PriceField", Make<tk2dTextMesh>(null, view), "CoinsField", Make<tk2dTextMesh>(null, view), "ItemImage", Make<tk2dSprite>(null, view),
			"CoinIcon", Make<tk2dSprite>(null, view), "BuyButton", Button(view));
		Host.Prefab(view);
		var items = Make<CoinItemsController>(null, s);
		Set(items, "CoinItem", item, "ContentContainer", s);
		Set(Make<BankController>(null, s), "_coinItems", items, "BankButton", Button(s), "BankCloseButton", Button(s), "BankModal", new GameObject("Modal"),
			"LoadingMessage", Make<tk2dTextMesh>(null, s));
		s.SetActive(true);
		Host.Step(2);
		// The sort key is -y*10 + x, so upper rows come first and then left to right. For example,
		// (0,0) gives 0, (395,0) gives 395 and (0,-125) gives 1250. This holds while x within a
		// row stays under ten times the row gap.
		return s.GetComponentsInChildren<CoinItemView>().OrderBy(v => -v.transform.position.y * 10 + v.transform.position.x).ToArray();
	}

	static string Field(CoinItemView v, int i)
	{
		// The asserts read index 0 as the price text and index 1 as the coin amount.
		return v.GetComponentsInChildren<tk2dTextMesh>()[i].text;
	}

	[Fact]
	public void ShopListsPacksByCoinsAndNoAdsAndOnlyARecordedPurchasePays()
	{
		Boot();
		Racer(0);
		CoinItemView[] views = Bank();
		Assert.Equal(new[] { "= 750", "= 2500", "= 5000", "= 10000", "= 25000", "No Ads" }, views.Select(v => Field(v, 1)));
		Assert.Equal(new[] { "$0.79", "bank_item7" }, new[] { Field(views[0], 0), views[5].GetComponentInChildren<tk2dSprite>().CurrentSprite.name });
		Assert.Equal(new[] { 0f, 395f, 0f, -125f }, new[] { views[0].transform.position.x, views[1].transform.position.x, views[1].transform.position.y, views[2].transform.position.y });

		// The store answers unpaid: nothing is added and the overlay shown for it goes.
		Host.Tap(views[2].GetComponentInChildren<ClickButton>().gameObject);
		Assert.Equal(0, PlayerModel.coins);
		Assert.False(Loading.isShowing);
		Assert.Equal("Contacting Server", _loading.text);

		// The third pack is the one tapped above, labelled "= 5000", and only its recorded
		// purchase adds the 5000 coins.
		StoreInventory.RecordPurchaseForTest("com.lorranor.yak.coins3");
		Assert.Equal(5000, PlayerModel.coins);
		StoreInventory.RecordPurchaseForTest("com.lorranor.yak.noads");
		Assert.Equal(1, PlayerPrefs.GetInt("noads"));

		// After a reinstall the store's no-ads purchase is recovered and not offered again.
		PlayerPrefs.SetInt("noads", 0);
		// The scene is destroyed so that Bank can build it fresh. Only five views come back,
		// because no-ads is left out, and the pref reads 1 again.
		Object.Destroy(GameObject.Find("Scene"));
		Assert.Equal(5, Bank().Length);
		Assert.Equal(1, PlayerPrefs.GetInt("noads"));
	}

	[Fact]
	public void ServerCurrencyListReplacesTheLocalOneAndZeroKeepsIt()
	{
		string list = "[{\"id\": \"1\", \"identifier\": \"com.lorranor.yak.coins1\", \"coins\": \"999\"}]";
		Server.Currency = list;
		Make<CurrencyService>().gameObject.SetActive(true);
		// Until the server answers, the local list still gives 750. StepUntil then allows up to 5
		// seconds for the list to become the server's single entry.
		Assert.Equal(750, MarketConstants.GetCurrencies()["com.lorranor.yak.coins1"].coins);
		Assert.True(Host.StepUntil(() => MarketConstants.GetCurrencies().Count == 1, 5f));
		Assert.Equal(999, MarketConstants.GetCurrencies()["com.lorranor.yak.coins1"].coins);

		// A restart starts from the stored server list; the server's "0" keeps it.
		Server.Currency = null;
		Host.Reset();
		MarketConstants.ClearCurrencies();
		Make<CurrencyService>().gameObject.SetActive(true);
		Host.StepSeconds(1);
		// With no server list to fetch, the list fetched before stays in the "currency" pref and
		// the service loads it back.
		Assert.Equal(list, PlayerPrefs.GetString("currency"));
		Assert.Equal(999, MarketConstants.GetCurrencies()["com.lorranor.yak.coins1"].coins);
	}
}
