using UnityEngine;
using System.Collections.Generic;

/// <summary>SHELL (issue 3).</summary>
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
	public static void AddCoins(int n) { }
	public static bool OwnsItem(YakSkinItem item) { return false; }
	public static void SwapItem(YakSkinItem item) { }
	public static void UpdateSkin(List<YakSkinItem> skin, int cost) { }
	public static float GetRecord(Mountain m) { return 0; }
	public static bool HasSetNewRecord(Mountain m, float time) { return false; }
	public static void OnGameComplete(int state) { }
	public static int PlayerDeaths(Death d) { return 0; }
	public static int TotalDeaths() { return 0; }
	public static void AddDeath(Death d) { }
}
