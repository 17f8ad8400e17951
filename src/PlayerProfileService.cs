using UnityEngine;
using System.Collections.Generic;

public class PlayerProfileService
{
	private const string PLAYER_DATA 	= "DATA3";
	private const string GHOSTS_PATH 	= "GHOST3";
	
	static JSONObject PlayerDatas;
	static JSONObject GhostDatas; // Ghosts local save file
	
	public static PlayerModel PlayerObj;
	
	private string EmptyPlayerData
	{
		get
		{
			JSONObject obj = new JSONObject();
			return obj.print(false);
		}
	}
	
	PlayerProfileService _instance;
	
	public PlayerProfileService()
	{
		if( _instance != null ) return;

		_instance = this;
		
		if( PlayerPrefs.GetString(PLAYER_DATA).Length == 0 ) PlayerPrefs.SetString(PLAYER_DATA, EmptyPlayerData);
		if( PlayerPrefs.GetString(GHOSTS_PATH).Length == 0) PlayerPrefs.SetString( GHOSTS_PATH, EmptyPlayerData );
		
		PlayerDatas = new JSONObject();
		GhostDatas = new JSONObject( PlayerPrefs.GetString(GHOSTS_PATH), false );
	}
	
	
	public static void SelectPlayer(int ID)
	{
	}
	
	public static void CreateNewPlayer(string RiderName, string YakName, Country Nationality, List<YakSkinItem> Skin, Dictionary<YakSkinItemClass, UnityEngine.Color> Cols)
	{
	}

	public static void AddLocalPlayer(float ID, string data )
	{
		PlayerDatas.AddField( ID.ToString(), data );
	}
	
	private static void AddNewPlayer(int ID, JSONObject data)
	{		
		PlayerDatas.AddField( ID.ToString(), data );
		SavePlayerData();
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
	private static void SavePlayerData()
	{
		PlayerPrefs.SetString( PLAYER_DATA,PlayerDatas.print(false) );
	}
	
	public static List<int> GetPlayerIDs()
	{
		List<int> result = new List<int>();
		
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
	
	public static float GetRecord( int ID, Mountain m )
	{		
		if(GhostDatas.GetField(ID.ToString()) == null)
			return 0f;
		
		if(GhostDatas.GetField(ID.ToString()).GetField(m.ToString()) == null)
			return 0f;
		
		return GhostDatas.GetField(ID.ToString()).GetField(m.ToString()).GetField("time").f;
	}
}
