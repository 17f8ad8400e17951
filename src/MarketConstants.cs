using System;
using System.Collections.Generic;

/// <summary>
/// The market's catalog: each item's class, label and price, each class's skin slots with every
/// item's attachment in them; and the coin packs.
/// </summary>
public class MarketConstants
{
	/// <summary>
	/// A class, then its slots. The colour classes (PlayerSkin, PlayerHair, YakFur, YakBones) have
	/// the slots they recolour and no items; PlayerFace and PlayerHat have no items either (hats are
	/// sold as hair, the moustache as a facial detail).
	/// </summary>
	private static readonly string[] CLASSES =
	{
		"PlayerHead slot_rider_hair",
		"PlayerEyes slot_rider_eye",
		"PlayerFaceDetail slot_rider_eyebrow slot_rider_beard",
		"PlayerFace slot_rider_beard",
		"PlayerNose slot_rider_nose",
		"PlayerHat slot_rider_hat",
		"PlayerTop slot_rider_top slot_rider_bicepcloth slot_rider_bicepcloth2 slot_rider_forecloth slot_rider_forecloth2",
		"PlayerBottom slot_rider_belt slot_rider_crotch slot_rider_thighcloth slot_rider_thighcloth2 slot_rider_shincloth slot_rider_shincloth2",
		"PlayerGear slot_rider_boot slot_rider_boot2",
		"PlayerSpecial slot_rider_cape",
		"PlayerSkin slot_rider_head slot_rider_hand slot_rider_hand2",
		"PlayerHair slot_rider_hair slot_rider_eyebrow slot_rider_beard",
		"YakHead slot_head",
		"YakEyes slot_eye",
		"YakHorns slot_horn slot_horn2",
		"YakHooves slot_hoof slot_hoof2",
		"YakSaddle slot_saddle",
		"YakJewell slot_jewell",
		"YakFur slot_body slot_head slot_tail",
		"YakBones slot_horn slot_horn2 slot_hoof slot_hoof2"
	};

	/// <summary>
	/// A label (Class_Name, as in YakSkinItem), its price, then its attachment in each slot of its
	/// class ("null": none). The first item of a class is its free default.
	/// </summary>
	private static readonly string[] ITEMS =
	{
		"PlayerHead_Default 0 default_hair",
		"PlayerHead_Mohawk 300 mohawk_hair",
		"PlayerHead_Ninja 600 ninja_hair",
		"PlayerHead_Tiara 500 tiara_hair",
		"PlayerHead_Cowboy 450 cowboy_hair",
		"PlayerEyes_Default 0 default_eye",
		"PlayerEyes_Lashes 200 lashes_eye",
		"PlayerFaceDetail_Default 0 default_eyebrow null",
		"PlayerFaceDetail_Bushy 150 bushy_eyebrow null",
		"PlayerFaceDetail_Moustache 250 default_eyebrow moustache_beard",
		"PlayerNose_Default 0 default_nose",
		"PlayerNose_Clown 150 clown_nose",
		"PlayerTop_Default 0 default_top default_bicepcloth default_bicepcloth default_forecloth default_forecloth",
		"PlayerTop_Ninja 700 ninja_top null null ninja_forecloth ninja_forecloth",
		"PlayerTop_Suit 900 suit_top suit_bicepcloth suit_bicepcloth suit_forecloth suit_forecloth",
		"PlayerBottom_Default 0 default_belt default_crotch default_thighcloth default_thighcloth null null",
		"PlayerBottom_Suit 800 null suit_crotch suit_thighcloth suit_thighcloth suit_shincloth suit_shincloth",
		"PlayerBottom_Ninja 650 ninja_belt ninja_crotch ninja_thighcloth ninja_thighcloth ninja_shincloth ninja_shincloth",
		"PlayerGear_Default 0 default_boot default_boot",
		"PlayerGear_RobotBoots 1000 robot_boot robot_boot",
		"PlayerSpecial_None 0 null",
		"PlayerSpecial_Cape 1200 cape",
		"YakHead_Default 0 head",
		"YakHead_Robot 1500 robot_head",
		"YakEyes_Default 0 eye",
		"YakEyes_Angry 200 angry_eye",
		"YakHorns_Default 0 horn horn",
		"YakHorns_Long 400 long_horn long_horn",
		"YakHooves_Default 0 hoof hoof",
		"YakHooves_Gold 600 gold_hoof gold_hoof",
		"YakSaddle_Default 0 saddle",
		"YakSaddle_Royal 800 royal_saddle",
		"YakJewell_None 0 null",
		"YakJewell_Bell 300 bell"
	};

	private static List<Product> _products = new List<Product>();
	private static Dictionary<YakSkinItemClass, List<SkinSlot>> _slots = new Dictionary<YakSkinItemClass, List<SkinSlot>>();

	static MarketConstants()
	{
		foreach(string row in CLASSES)
		{
			string[] s = row.Split(' ');
			List<SkinSlot> slots = new List<SkinSlot>();
			for(int i = 1; i < s.Length; i++) slots.Add(new SkinSlot(s[i]));
			_slots[(YakSkinItemClass)Enum.Parse(typeof(YakSkinItemClass), s[0])] = slots;
		}

		foreach(string row in ITEMS)
		{
			string[] s = row.Split(' ');
			YakSkinItem item = (YakSkinItem)Enum.Parse(typeof(YakSkinItem), s[0]);
			YakSkinItemClass iClass = (YakSkinItemClass)Enum.Parse(typeof(YakSkinItemClass), s[0].Remove(s[0].IndexOf("_")));
			_products.Add(new Product(iClass, item, s[0], int.Parse(s[1])));
			for(int i = 2; i < s.Length; i++) _slots[iClass][i - 2].AddAttachment(item, s[i]);
		}
	}

	public static YakSkinItemClass GetSkinItemClass(YakSkinItem item)
	{
		return GetProduct(item).iClass;
	}

	/// <summary>
	/// The class's items in catalog order, at most limit of them.
	/// </summary>
	public static List<YakSkinItem> GetAllItemsInClass(YakSkinItemClass c, int limit)
	{
		List<YakSkinItem> items = new List<YakSkinItem>();
		foreach(Product p in _products)
		{
			if(p.iClass == c && items.Count < limit) items.Add(p.item);
		}
		return items;
	}

	public static Product GetProduct(YakSkinItem item)
	{
		return _products.Find(p => p.item == item);
	}

	public static int GetProductPrice(YakSkinItem item)
	{
		return GetProduct(item).price;
	}

	public static string GetProductLabel(YakSkinItem item)
	{
		return GetProduct(item).label;
	}

	public static List<SkinSlot> GetClassSlots(YakSkinItemClass c)
	{
		return _slots[c];
	}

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
