using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>SHELL (issue 3).</summary>
public class PlayerService : PlayerProfileService
{
	public static Signal ON_PLAYER_ID_ASSIGNED = new Signal(typeof(int));
	public static Signal ON_PLAYER_CREATED_START = new Signal();
	public static Signal ON_PLAYER_CREATED = new Signal(typeof(PlayerObj));
	public static Signal ON_PLAYER_UPDATE_START = new Signal();
	public static Signal ON_PLAYER_UPDATED = new Signal(typeof(bool));
	public static Signal ON_PLAYER_REQUEST_QUEUE_STARTED = new Signal();
	public static Signal ON_PLAYER_REQUEST_QUEUE_COMPLETED = new Signal();
	public static List<PlayerObj> GetLocalPlayerObjects() { return new List<PlayerObj>(); }
	public static string GetRiderName(int id) { return ""; }
	public static string GetYakName(int id) { return ""; }
	public static Country GetNationality(int id) { return Country.France; }
	public static List<YakSkinItem> GetSkin(int id) { return new List<YakSkinItem>(); }
	public static Color GetHairColor(int id) { return Color.white; }
	public static Color GetSkinColor(int id) { return Color.white; }
	public static Color GetFurColor(int id) { return Color.white; }
	public static Color GetBoneColor(int id) { return Color.white; }
	public static IEnumerator AssignLocalPlayerID(string rider, string yak, Country nationality, List<YakSkinItem> skin, Dictionary<YakSkinItemClass, Color> colors) { yield break; }
	public static void SavePlayerData(int id, bool notify) { }
	public static void GetPlayers(List<int> ids) { }
	public static bool isCached(int id) { return false; }
}
