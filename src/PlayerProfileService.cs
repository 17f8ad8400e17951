/*
 * Keeps local racer profiles and recorded ghost runs as two JSON documents stored as text in
 * PlayerPrefs. The constructor loads both into static fields and must run before any static member
 * is used; later constructions change nothing. Racers are keyed by id as text and are written back
 * by SavePlayerData, while SaveGhost writes the whole ghost document each time. Ghosts are nested
 * by player id, then by mountain name, and each holds the time, the mountain number and the
 * recording.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class PlayerProfileService
{
	private const string PLAYER_DATA 	= "DATA3";
	private const string GHOSTS_PATH 	= "GHOST3";
	
	protected static JSONObject PlayerDatas;
	static JSONObject GhostDatas; // Ghosts local save file
	
	public static PlayerModel PlayerObj;
	
	private string EmptyPlayerData
	{
		get
		{
			return new JSONObject().print(false);
		}
	}
	
	static PlayerProfileService _instance;
	
	public PlayerProfileService()
	{
		if( _instance != null ) return;

		_instance = this;
		
		// An empty stored string is replaced by the text of an empty JSON object, so the parsing
		// below always has an object to read on first launch.
		if( PlayerPrefs.GetString(PLAYER_DATA).Length == 0 ) PlayerPrefs.SetString(PLAYER_DATA, EmptyPlayerData);
		if( PlayerPrefs.GetString(GHOSTS_PATH).Length == 0) PlayerPrefs.SetString( GHOSTS_PATH, EmptyPlayerData );
		
		PlayerDatas = new JSONObject( PlayerPrefs.GetString(PLAYER_DATA), false );
		GhostDatas = new JSONObject( PlayerPrefs.GetString(GHOSTS_PATH), false );
	}
	
	
	public static void SelectPlayer(int ID)
	{
		PlayerObj = new PlayerModel( PlayerDatas.GetField( ID.ToString() ) );
	}
	
	/// <summary>
	/// A racer without a server id yet gets a negative id below -3 (-1 to -3 are the flag bearers);
	/// it owns the skin it starts with.
	/// </summary>
	public static void CreateNewPlayer(string RiderName, string YakName, Country Nationality, List<YakSkinItem> Skin, Dictionary<YakSkinItemClass, UnityEngine.Color> Cols)
	{
		// Example: with ids 5, -4 and -6 in that order, ID becomes -5 at the second id and -7 at
		// the third. ID only drops below an id it has just met, so the result is below every
		// existing id of -4 or less and never repeats one.
		int ID = -4;
		foreach(int id in GetPlayerIDs())
		{
			if(id <= ID) ID = id - 1;
		}
		
		JSONObject data = NewPlayerData( ID, RiderName, YakName, Nationality, Skin, Cols );
		data.AddField( "owned", ItemsToString(Skin) );
		AddNewPlayer( ID, data );
	}
	
	/// <summary>
	/// A racer's look, every field as text, as it is stored locally and on the server: nationality
	/// as its number, skin as "1,41", each colour under its class as "r,g,b,a".
	/// </summary>
	protected static JSONObject NewPlayerData(int ID, string RiderName, string YakName, Country Nationality, List<YakSkinItem> Skin, Dictionary<YakSkinItemClass, Color> Cols)
	{
		JSONObject data = new JSONObject();
		data.AddField( "id", ID );
		data.AddField( "ridername", RiderName );
		data.AddField( "yakname", YakName );
		data.AddField( "nationality", ((int)Nationality).ToString() );
		data.AddField( "skin", ItemsToString(Skin) );
		
		foreach(KeyValuePair<YakSkinItemClass, Color> c in Cols)
		{
			data.AddField( c.Key.ToString(), string.Format( CultureInfo.InvariantCulture, "{0},{1},{2},{3}", c.Value.r, c.Value.g, c.Value.b, c.Value.a ) );
		}
		
		return data;
	}

	/// <summary>
	/// Adds to the in-memory document only; nothing is stored until SavePlayerData runs.
	/// </summary>
	public static void AddLocalPlayer(float ID, string data )
	{
		PlayerDatas.AddField( ID.ToString(), data );
	}
	
	private static void AddNewPlayer(int ID, JSONObject data)
	{		
		PlayerDatas.AddField( ID.ToString(), data );
		SavePlayerData();
		// Saving happens before selection, so the new racer is already stored when it becomes
		// PlayerObj.
		SelectPlayer(ID);
	}
	
	private static string GetGhosts()
	{
		return PlayerPrefs.GetString(GHOSTS_PATH);
	}
	
	
	//-------------------------------------------------------
	//--- GETTERS
	//-------------------------------------------------------
	
	public static void SaveGhost(int playerid, string data, Mountain mountain, float time)
	{		
		JSONObject ghostsArray, dataobj, ghostobj;
		
		// first ghost
		if( GhostDatas.GetField( playerid.ToString() ) == null )
		{
			ghostsArray = new JSONObject( JSONObject.Type.ARRAY );
			
			dataobj = new JSONObject( JSONObject.Type.OBJECT );
			dataobj.AddField("time", time );
			dataobj.AddField("mountain", (float)mountain );

			ghostobj = new JSONObject( data, false );
			
			dataobj.AddField( "recording", ghostobj );
			
			ghostsArray.AddField( mountain.ToString(), dataobj );
			
			GhostDatas.AddField( playerid.ToString(), ghostsArray );
		}
		else // overwrite old ghost
		{
			ghostsArray = GhostDatas.GetField( playerid.ToString() );
			
			// Any earlier ghost for this mountain is removed first. Each player therefore holds at
			// most one ghost per mountain, and a new run replaces it whatever its time.
			if( ghostsArray.GetField( mountain.ToString() ) != null )
			{
				ghostsArray.RemoveField( mountain.ToString() );
			}
			
			dataobj = new JSONObject( JSONObject.Type.OBJECT );
			dataobj.AddField("time", time );
			dataobj.AddField("mountain", (float)mountain );

			ghostobj = new JSONObject( data, false );
			
			dataobj.AddField( "recording", ghostobj );
			
			ghostsArray.AddField( mountain.ToString(), dataobj );
		}
		
		
	
		PlayerPrefs.SetString( GHOSTS_PATH, GhostDatas.print(false ) );
	}
	
	/// <summary>
	/// A missing player or mountain yields a new empty JSONObject rather than null; otherwise only
	/// the recording part is returned.
	/// </summary>
	public static JSONObject GetGhost( int ID, Mountain m )
	{		
		if(GhostDatas.GetField(ID.ToString()) == null)
		{
			Debug.Log("ID DOES NOT EXIST");
			return new JSONObject();
		}
		
		if(GhostDatas.GetField(ID.ToString()).GetField(m.ToString()) == null)
		{
			Debug.Log("MOUNTAIN DOES NOT EXIST");
			return new JSONObject();
		}
		
		

		Debug.Log("RETURNING GHOST!!!!");
		return GhostDatas.GetField(ID.ToString()).GetField(m.ToString()).GetField("recording");
		
	}
	
	//-------------------------------------------------------
	//--- HELPERS
	//-------------------------------------------------------
	public static void SavePlayerData()
	{
		PlayerPrefs.SetString( PLAYER_DATA,PlayerDatas.print(false) );
	}
	
	public static string ItemsToString(List<YakSkinItem> items)
	{
		return string.Join( ",", items.ConvertAll( i => ((int)i).ToString() ).ToArray() );
	}
	
	public static List<YakSkinItem> ToItems(string text)
	{
		List<YakSkinItem> result = new List<YakSkinItem>();
		
		// Empty pieces are skipped, so "3,,7" gives two items and an empty string gives an empty
		// list. A non-numeric piece makes int.Parse throw.
		foreach(string i in text.Split( new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries ))
		{
			result.Add( (YakSkinItem)int.Parse(i) );
		}
		
		return result;
	}
	
	public static List<int> GetPlayerIDs()
	{
		List<int> result = new List<int>();
		
		// When the document has no entry list, this returns an empty list.
		if(PlayerDatas.list != null)
		{
			foreach(JSONObject obj in PlayerDatas.list)
			{
				Debug.Log(obj.GetField("ridername").str);
				result.Add((int)obj.GetField("id").f);
			}
		}
		
		return result;
	}
	
	public static List<string> GetPlayerNames()
	{
		List<string> result = new List<string>();
		
		if(PlayerDatas.list != null)
		{
			foreach(JSONObject obj in PlayerDatas.list)
			{
				result.Add(obj.GetField("ridername").str);
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Returns 0 when the player or mountain has no ghost, so 0 means no record.
	/// </summary>
	public static float GetRecord( int ID, Mountain m )
	{		
		if(GhostDatas.GetField(ID.ToString()) == null)
			return 0f;
		
		if(GhostDatas.GetField(ID.ToString()).GetField(m.ToString()) == null)
			return 0f;
		
		return GhostDatas.GetField(ID.ToString()).GetField(m.ToString()).GetField("time").f;
	}
}
