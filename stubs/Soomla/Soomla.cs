// Stand-in for the billing service's Unity SDK (Soomla.Store): every purchase is answered unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Soomla
{
	/// <summary>Anything the store knows by an item id.</summary>
	public abstract class SoomlaEntity(string itemId)
	{
		public string ItemId { get; } = itemId;
	}
}

namespace Soomla.Store
{
	/// <summary>The game's catalogue, read by SoomlaStore.Initialize.</summary>
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualGood[] GetGoods();
		VirtualCategory[] GetCategories();
	}

	/// <summary>An in-game currency.</summary>
	public class VirtualCurrency : SoomlaEntity
	{
		public VirtualCurrency(string name, string description, string itemId) : base(itemId) { }
	}

	/// <summary>A group of items; the game declares none.</summary>
	public class VirtualCategory { }

	/// <summary>How an item is paid for.</summary>
	public abstract class PurchaseType { }

	/// <summary>Paid for with money on the market.</summary>
	public class PurchaseWithMarket(string productId, double price) : PurchaseType
	{
		public MarketItem MarketItem { get; } = new(productId, price);
	}

	/// <summary>A market product and its price.</summary>
	public class MarketItem(string productId, double price)
	{
		public string ProductId { get; } = productId;
		public double Price { get; } = price;
		public string MarketCurrencyCode => "USD";
		public string MarketPriceAndCurrency => "$" + Price.ToString("0.00", CultureInfo.InvariantCulture);
	}

	/// <summary>An item bought on the market.</summary>
	public abstract class PurchasableVirtualItem(string itemId, PurchaseType type) : SoomlaEntity(itemId)
	{
		public PurchaseType PurchaseType { get; } = type;
	}

	/// <summary>A pack that credits an amount of a currency.</summary>
	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount { get; }

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount,
			string currencyItemId, PurchaseType type) : base(itemId, type) => CurrencyAmount = currencyAmount;
	}

	/// <summary>A good the player holds a balance of.</summary>
	public abstract class VirtualGood(string itemId, PurchaseType type) : PurchasableVirtualItem(itemId, type);

	/// <summary>A good bought once and kept.</summary>
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType type) : base(itemId, type) { }
	}

	/// <summary>The packs and goods registered by SoomlaStore.Initialize.</summary>
	public static class StoreInfo
	{
		public static List<VirtualCurrencyPack> CurrencyPacks = new();
		public static List<VirtualGood> Goods = new();

		internal static PurchasableVirtualItem Find(string id) => CurrencyPacks.Concat<PurchasableVirtualItem>(Goods).FirstOrDefault(i => i.ItemId == id);
	}

	/// <summary>The store's events; subscribe with += and -=.</summary>
	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action<string> OnUnexpectedErrorInStore;
		public static Action OnSoomlaStoreInitialized;
	}

	/// <summary>Buying and balances.</summary>
	public static class StoreInventory
	{
		static readonly Dictionary<string, int> balances = new();

		/// <summary>Raises OnMarketPurchaseCancelled, or OnUnexpectedErrorInStore for an unknown id.</summary>
		public static void BuyItem(string itemId)
		{
			PurchasableVirtualItem item = StoreInfo.Find(itemId);
			if (item == null) StoreEvents.OnUnexpectedErrorInStore?.Invoke("Unknown item id: " + itemId);
			else StoreEvents.OnMarketPurchaseCancelled?.Invoke(item);
		}

		public static int GetItemBalance(string itemId) => balances.TryGetValue(itemId, out int n) ? n : 0;

		/// <summary>Test only: a paid purchase of a registered item. A good's balance goes up by 1,
		/// then OnMarketPurchase is raised.</summary>
		public static void RecordPurchaseForTest(string itemId)
		{
			PurchasableVirtualItem item = StoreInfo.Find(itemId) ?? throw new ArgumentException("Not in StoreInfo: " + itemId);
			if (item is VirtualGood) balances[itemId] = GetItemBalance(itemId) + 1;
			StoreEvents.OnMarketPurchase?.Invoke(item, "", new Dictionary<string, string>());
		}

		internal static void Clear() => balances.Clear();
	}

	/// <summary>The store itself.</summary>
	public static class SoomlaStore
	{
		public static bool Initialized { get; private set; }

		/// <summary>Registers the assets' packs and goods, then raises OnSoomlaStoreInitialized.</summary>
		public static void Initialize(IStoreAssets assets)
		{
			StoreInfo.CurrencyPacks = assets.GetCurrencyPacks().ToList();
			StoreInfo.Goods = assets.GetGoods().ToList();
			Initialized = true;
			StoreEvents.OnSoomlaStoreInitialized?.Invoke();
		}

		/// <summary>Test only: forgets the catalogue, the balances and every event subscriber.</summary>
		public static void Reset()
		{
			Initialized = false;
			StoreInfo.CurrencyPacks = new();
			StoreInfo.Goods = new();
			StoreInventory.Clear();
			StoreEvents.OnMarketPurchase = null;
			StoreEvents.OnMarketPurchaseCancelled = null;
			StoreEvents.OnUnexpectedErrorInStore = null;
			StoreEvents.OnSoomlaStoreInitialized = null;
		}
	}
}
