using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The selected racer, read through static members. Made from the racer's stored data when it is
/// selected; every change is written back into that data and stored, so it is there after a
/// restart. Best times and deaths are kept in the data under the mountain's and the death's name.
/// </summary>
public class PlayerModel
{
	public static PlayerModel instance;
	public static int id;
	public static string riderName;
	public static string yakName;
	public static Country nationality;
	public static List<YakSkinItem> skin = new List<YakSkinItem>();
	public static Dictionary<YakSkinItemClass, Color> colors = new Dictionary<YakSkinItemClass, Color>();
	public static Color hairColor, skinColor, furColor, boneColor;
	public static int coins;
	public static bool initiated;
	public static int HasSeenEnding;
	public static Signal ON_COINS_INCREASED = new Signal(typeof(int));

	private static JSONObject _data = new JSONObject();
	private static List<YakSkinItem> _owned = new List<YakSkinItem>();

	public PlayerModel(JSONObject data)
	{
		instance = this;
		initiated = true;
		_data = data;

		id = (int)data.GetField("id").f;
		riderName = PlayerService.GetRiderName(id);
		yakName = PlayerService.GetYakName(id);
		nationality = PlayerService.GetNationality(id);
		skin = PlayerService.GetSkin(id);
		_owned = PlayerService.ToItems(data.GetField("owned").str);
		hairColor = colors[YakSkinItemClass.PlayerHair] = PlayerService.GetHairColor(id);
		skinColor = colors[YakSkinItemClass.PlayerSkin] = PlayerService.GetSkinColor(id);
		furColor = colors[YakSkinItemClass.YakFur] = PlayerService.GetFurColor(id);
		boneColor = colors[YakSkinItemClass.YakBones] = PlayerService.GetBoneColor(id);
		coins = (int)Number("coins");
		HasSeenEnding = (int)Number("ending");
	}

	public static void AddCoins(int n)
	{
		coins += n;
		Save();
		ON_COINS_INCREASED.Dispatch(n);
	}

	public static bool OwnsItem(YakSkinItem item)
	{
		return _owned.Contains(item);
	}

	/// <summary>
	/// Wears an owned item in place of the one worn in its class.
	/// </summary>
	public static void SwapItem(YakSkinItem item)
	{
		YakSkinItemClass itemClass = MarketConstants.GetSkinItemClass(item);
		skin.RemoveAll(i => MarketConstants.GetSkinItemClass(i) == itemClass);
		skin.Add(item);
		Save();
	}

	/// <summary>
	/// Pays the cost, then owns and wears every item of the new skin.
	/// </summary>
	public static void UpdateSkin(List<YakSkinItem> newSkin, int cost)
	{
		coins -= cost;
		foreach(YakSkinItem item in newSkin)
		{
			if(!_owned.Contains(item)) _owned.Add(item);
		}
		skin = new List<YakSkinItem>(newSkin);
		Save();
	}

	/// <summary>
	/// 0 when the mountain has no best time yet.
	/// </summary>
	public static float GetRecord(Mountain m)
	{
		return Number(m.ToString());
	}

	/// <summary>
	/// A first time or one that beats the best becomes the new best.
	/// </summary>
	public static bool HasSetNewRecord(Mountain m, float time)
	{
		float best = GetRecord(m);
		if(best != 0f && time >= best) return false;

		_data.RemoveField(m.ToString());
		_data.AddField(m.ToString(), time);
		Save();
		return true;
	}

	public static void OnGameComplete(int state)
	{
		HasSeenEnding = state;
		Save();
	}

	/// <summary>
	/// Counts a death of the race by its kind.
	/// </summary>
	public static void AddDeath(Death d)
	{
		int deaths = PlayerDeaths(d) + 1;
		_data.RemoveField(d.ToString());
		_data.AddField(d.ToString(), deaths);
		Save();
	}

	public static int PlayerDeaths(Death d)
	{
		return (int)Number(d.ToString());
	}

	public static int TotalDeaths()
	{
		int total = 0;
		foreach(Death d in System.Enum.GetValues(typeof(Death)))
		{
			total += PlayerDeaths(d);
		}
		return total;
	}

	private static float Number(string field)
	{
		JSONObject n = _data.GetField(field);
		return n == null ? 0f : n.f;
	}

	private static void Save()
	{
		foreach(string field in new string[]{ "coins", "ending", "skin", "owned" })
		{
			_data.RemoveField(field);
		}
		_data.AddField("coins", coins);
		_data.AddField("ending", HasSeenEnding);
		_data.AddField("skin", PlayerService.ItemsToString(skin));
		_data.AddField("owned", PlayerService.ItemsToString(_owned));
		PlayerProfileService.SavePlayerData();
	}
}
