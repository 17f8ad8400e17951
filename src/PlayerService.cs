using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The server half of the racers (the local half is PlayerProfileService): registers a local racer,
/// saves its look, and fetches and caches rivals. Looks by id answer for local racers and cached
/// rivals alike, read from the same text fields.
/// </summary>
public class PlayerService : PlayerProfileService
{
	private const string CREATE_PLAYER = "createplayer.php";
	private const string UPDATE_PLAYER = "updateplayer.php";
	private const string GET_PLAYER = "getplayer.php";

	public static Signal ON_PLAYER_ID_ASSIGNED = new Signal(typeof(int));
	public static Signal ON_PLAYER_CREATED_START = new Signal();
	public static Signal ON_PLAYER_CREATED = new Signal(typeof(PlayerObj));
	public static Signal ON_PLAYER_UPDATE_START = new Signal();
	public static Signal ON_PLAYER_UPDATED = new Signal(typeof(bool));
	public static Signal ON_PLAYER_REQUEST_QUEUE_STARTED = new Signal();
	public static Signal ON_PLAYER_REQUEST_QUEUE_COMPLETED = new Signal();

	private static Dictionary<int, JSONObject> _cache = new Dictionary<int, JSONObject>();
	private static int _requests;

	public static List<PlayerObj> GetLocalPlayerObjects()
	{
		return GetPlayerIDs().ConvertAll(id => new PlayerObj(id));
	}

	public static string GetRiderName(int id)
	{
		return Field(id, "ridername");
	}

	public static string GetYakName(int id)
	{
		return Field(id, "yakname");
	}

	public static Country GetNationality(int id)
	{
		return (Country)int.Parse(Field(id, "nationality"));
	}

	public static List<YakSkinItem> GetSkin(int id)
	{
		return ToItems(Field(id, "skin"));
	}

	public static Color GetHairColor(int id)
	{
		return FieldColor(id, YakSkinItemClass.PlayerHair);
	}

	public static Color GetSkinColor(int id)
	{
		return FieldColor(id, YakSkinItemClass.PlayerSkin);
	}

	public static Color GetFurColor(int id)
	{
		return FieldColor(id, YakSkinItemClass.YakFur);
	}

	public static Color GetBoneColor(int id)
	{
		return FieldColor(id, YakSkinItemClass.YakBones);
	}

	/// <summary>
	/// Registers the selected local racer (negative id) and keeps it, data and all, under the id the
	/// server answers. ON_PLAYER_ID_ASSIGNED carries 0 when registering fails.
	/// </summary>
	public static IEnumerator AssignLocalPlayerID(string rider, string yak, Country nationality, List<YakSkinItem> skin, Dictionary<YakSkinItemClass, Color> colors)
	{
		ON_PLAYER_CREATED_START.Dispatch();

		WWW hs_post = new WWW(Constants.SERVER + CREATE_PLAYER, Form(NewPlayerData(0, rider, yak, nationality, skin, colors)));
		yield return hs_post;

		int id = 0;
		if(hs_post.error == null) int.TryParse(hs_post.text, out id);

		if(id > 0)
		{
			JSONObject data = PlayerDatas.GetField(PlayerModel.id.ToString());
			PlayerDatas.RemoveField(PlayerModel.id.ToString());
			data.RemoveField("id");
			data.AddField("id", id);
			PlayerDatas.AddField(id.ToString(), data);
			SavePlayerData();
			// The racer's birth, in whole minutes, for the time to its first purchase.
			PlayerPrefs.SetInt("DOB-" + id, (int)(System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMinute));
		}

		ON_PLAYER_CREATED.Dispatch(new PlayerObj(id));
		ON_PLAYER_ID_ASSIGNED.Dispatch(id);
	}

	public static void SavePlayerData(int id, bool notify)
	{
		SavePlayerData();
		Coroutiner.StartCoroutine(UpdatePlayerAtServer(id, notify));
	}

	/// <summary>
	/// A racer not registered yet (negative id) is kept locally only, and that counts as saved.
	/// </summary>
	private static IEnumerator UpdatePlayerAtServer(int id, bool notify)
	{
		if(notify) ON_PLAYER_UPDATE_START.Dispatch();

		bool success = true;
		if(id > 0)
		{
			WWWForm form = Form(PlayerDatas.GetField(id.ToString()));
			form.AddField("id", id);
			WWW hs_post = new WWW(Constants.SERVER + UPDATE_PLAYER, form);
			yield return hs_post;

			success = hs_post.error == null && hs_post.text == "success";
		}

		if(notify) ON_PLAYER_UPDATED.Dispatch(success);
	}

	/// <summary>
	/// Fetches each racer not yet cached; the queue completes once every request has answered.
	/// </summary>
	public static void GetPlayers(List<int> ids)
	{
		ON_PLAYER_REQUEST_QUEUE_STARTED.Dispatch();

		foreach(int id in ids)
		{
			if(!isCached(id))
			{
				_requests++;
				Coroutiner.StartCoroutine(GetPlayerFromServer(id));
			}
		}

		if(_requests == 0) ON_PLAYER_REQUEST_QUEUE_COMPLETED.Dispatch();
	}

	private static IEnumerator GetPlayerFromServer(int id)
	{
		WWW hs_get = new WWW(Constants.SERVER + GET_PLAYER + "?id=" + id);
		yield return hs_get;

		JSONObject data = new JSONObject(hs_get.text, false);
		if(hs_get.error == null && data.type == JSONObject.Type.OBJECT) _cache[id] = data;

		_requests--;
		if(_requests == 0) ON_PLAYER_REQUEST_QUEUE_COMPLETED.Dispatch();
	}

	public static bool isCached(int id)
	{
		return Data(id) != null;
	}

	private static JSONObject Data(int id)
	{
		JSONObject data = PlayerDatas.GetField(id.ToString());
		if(data == null) _cache.TryGetValue(id, out data);
		return data;
	}

	private static string Field(int id, string name)
	{
		return Data(id).GetField(name).str;
	}

	private static Color FieldColor(int id, YakSkinItemClass c)
	{
		string[] v = Field(id, c.ToString()).Split(',');
		return new Color(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), float.Parse(v[2], CultureInfo.InvariantCulture), float.Parse(v[3], CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// The racer's text fields, posted as they are stored.
	/// </summary>
	private static WWWForm Form(JSONObject data)
	{
		WWWForm form = new WWWForm();
		for(int i = 0; i < data.keys.Count; i++)
		{
			if(data.list[i].type == JSONObject.Type.STRING) form.AddField(data.keys[i], data.list[i].str);
		}
		return form;
	}
}
