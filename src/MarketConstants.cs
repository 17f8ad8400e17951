using System.Collections.Generic;

/// <summary>SHELL (issue 9).</summary>
public class MarketConstants
{
	public static YakSkinItemClass GetSkinItemClass(YakSkinItem item) { return YakSkinItemClass.PlayerHead; }
	public static List<YakSkinItem> GetAllItemsInClass(YakSkinItemClass c, int limit) { return new List<YakSkinItem>(); }
	public static Product GetProduct(YakSkinItem item) { return null; }
	public static int GetProductPrice(YakSkinItem item) { return 0; }
	public static string GetProductLabel(YakSkinItem item) { return ""; }
	public static List<SkinSlot> GetClassSlots(YakSkinItemClass c) { return new List<SkinSlot>(); }
	private static Dictionary<string, Currency> _currencies = new Dictionary<string, Currency>();

	/// <summary>
	/// Coin packs by their store identifier.
	/// </summary>
	public static void AddCurrency(Currency c)
	{
		_currencies[c.identifier] = c;
	}

	public static void ClearCurrencies()
	{
		_currencies.Clear();
	}

	public static Dictionary<string, Currency> GetCurrencies()
	{
		return _currencies;
	}
}
