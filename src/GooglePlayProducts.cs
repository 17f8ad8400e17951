/*
 * Each coin pack and the no-ads good links a SOOMLA item id to a market purchase with a price.
 */
using UnityEngine;
using Soomla.Store;

	/// <summary>
	/// The game's store assets for the SOOMLA store: the coin currency,
	/// the coin packs and the no-ads purchase.
	/// </summary>
	public class GooglePlayProducts : IStoreAssets 
	{
		/// <summary>
		/// Every pack below grants this currency, so it must match the currency's own item id.
		/// </summary>
		public const string COIN_CURRENCY_ITEM_ID = "coins";

		public const string COIN_STACK_ITEM_ID = "com.lorranor.yak.coins1";
		public const string COIN_PURSE_PRODUCT_ID = "com.lorranor.yak.coins2";
		public const string COIN_BUCKET_PRODUCT_ID = "com.lorranor.yak.coins3";
		public const string COIN_CHEST_PRODUCT_ID = "com.lorranor.yak.coins4";
		public const string COIN_WAGON_PRODUCT_ID = "com.lorranor.yak.coins5";
		public const string COIN_SAFE_PRODUCT_ID = "com.lorranor.yak.coins6";
        public const string NO_ADS_PRODUCT_ID = "com.lorranor.yak.noads";
		public const string THOUSANDMUFF_PACK_PRODUCT_ID = "2500_pack";

		public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency(
			"Coins", 
			string.Empty,
			COIN_CURRENCY_ITEM_ID);

		/// <summary>
		/// The arguments are name, description, item id, coins granted, currency id and market
		/// purchase; here 750 coins cost 0.79.
		/// </summary>
		public static VirtualCurrencyPack COIN_STACK_PACK = new VirtualCurrencyPack(
			"Coin Stack", 
			"The purchase of coins (in game currency) to be used/spent inside the game.",
			COIN_STACK_ITEM_ID, 
			750, 
			COIN_CURRENCY_ITEM_ID, 
			new PurchaseWithMarket(COIN_STACK_ITEM_ID, 0.79));

		public static VirtualCurrencyPack COIN_PURSE_PACK = new VirtualCurrencyPack(
			"Coin Purse", 
			"The purchase of coins (in game currency) to be used/spent inside the game.",
			COIN_PURSE_PRODUCT_ID, 
			2500, 
			COIN_CURRENCY_ITEM_ID, 
			new PurchaseWithMarket(COIN_PURSE_PRODUCT_ID, 1.49));

		public static VirtualCurrencyPack COIN_BUCKET_PACK = new VirtualCurrencyPack(
			"Coin Bucket", 
			"The purchase of coins (in game currency) to be used/spent inside the game.",
			COIN_BUCKET_PRODUCT_ID, 
			5000, 
			COIN_CURRENCY_ITEM_ID, 
			new PurchaseWithMarket(COIN_BUCKET_PRODUCT_ID, 2.29));

		public static VirtualCurrencyPack COIN_CHEST_PACK = new VirtualCurrencyPack(
			"Coin Chest", 
			"The purchase of coins (in game currency) to be used/spent inside the game.",
			COIN_CHEST_PRODUCT_ID, 
			10000, 
			COIN_CURRENCY_ITEM_ID, 
			new PurchaseWithMarket(COIN_CHEST_PRODUCT_ID, 3.99));

		public static VirtualCurrencyPack COIN_WAGON_PACK = new VirtualCurrencyPack(
			"Coin Wagon", 
			"The purchase of coins (in game currency) to be used/spent inside the game.",
			COIN_WAGON_PRODUCT_ID, 
			25000, 
			COIN_CURRENCY_ITEM_ID, 
			new PurchaseWithMarket(COIN_WAGON_PRODUCT_ID, 5.99));

		public static VirtualCurrencyPack COIN_SAFE_PACK = new VirtualCurrencyPack(
			"Coin Safe", 
			"The purchase of coins (in game currency) to be used/spent inside the game.",
			COIN_SAFE_PRODUCT_ID, 
			60000, 
			COIN_CURRENCY_ITEM_ID, 
			new PurchaseWithMarket(COIN_SAFE_PRODUCT_ID, 10.99));

		/// <summary>
		/// A lifetime good, so it is bought once and kept rather than used up.
		/// </summary>
		public static LifetimeVG NO_ADS_PACK = new LifetimeVG(
            "No Ads",
            "One time purchase to remove adverts from the game.",
            NO_ADS_PRODUCT_ID,
			new PurchaseWithMarket(NO_ADS_PRODUCT_ID, 1.24));

		#region IStoreAsset implementation

		/// <summary>
		/// Store asset version number passed to SOOMLA.
		/// </summary>
		public int GetVersion() 
		{
            return 15;
		}

		public VirtualCurrency[] GetCurrencies ()
		{return new VirtualCurrency[]{COIN_CURRENCY};}

		/// <summary>
		/// Returns five packs, from Coin Stack to Coin Wagon.
		/// </summary>
		public VirtualCurrencyPack[] GetCurrencyPacks ()
		{
			return new VirtualCurrencyPack[]
            {
				COIN_STACK_PACK,
				COIN_PURSE_PACK,
				COIN_BUCKET_PACK,
				COIN_CHEST_PACK,
				COIN_WAGON_PACK,
			};
		}

		public VirtualGood[] GetGoods ()
		{
			return new VirtualGood[]
			{
				NO_ADS_PACK,
			};
		}
		
		/// <summary>
		/// Returns an empty array rather than null, since the store defines no categories.
		/// </summary>
		public VirtualCategory[] GetCategories ()
		{return new VirtualCategory[]{};}

		#endregion
	}
