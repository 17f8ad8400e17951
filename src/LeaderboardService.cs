/*
 * Fetches leaderboard data from the game server in coroutines run on one scene instance, and
 * reports each outcome through static signals. Public calls raise a start signal, then start a
 * coroutine that builds a URL or form from the mountain, world, record and player id, waits for
 * the reply, and dispatches the data or a failure. The first instance to wake must exist before
 * any call, since every call goes through it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

public class LeaderboardService : MonoBehaviour
{
	private const string GET_RECORD 		= "getrecordtph.php";
	private const string GET_RANK 			= "getranktph2.php";
	
	private const string GET_FB_RECORDS		= "getfacebookfriends.php";
	
	/// <summary>
	/// This counts seconds of summed frame time per request; at 60 frames per second it is about
	/// 840 frames.
	/// </summary>
	private const float TIMEOUT_LIMIT = 14f;
	
	public static Signal ON_RECORDS_FETCH_START 	= new Signal();
	public static Signal ON_RECORD_FETCHED 			= new Signal( typeof(Record)  );
	public static Signal ON_RECORDS_FETCHED 		= new Signal( typeof(JSONObject) );
	public static Signal ON_RECORDS_FETCH_FAIL 		= new Signal();
	
	public static Signal ON_RANK_FETCHED 			= new Signal( typeof(Rank) );
	public static Signal ON_RANK_FETCH_FAIL 		= new Signal();
	public static Signal ON_RANK_FETCH_START 		= new Signal();
	
	public static Signal ON_CONNECTION_TIMED_OUT	= new Signal();
	
	public static Signal ON_CANCEL_CALLS 			= new Signal();
	
	/// <summary>
	/// Only the first Awake sets these; later instances leave them alone. Both records coroutines
	/// clear _list when they start.
	/// </summary>
	static LeaderboardService _instance;
	static List<Record> _list;
	
	public void Awake()
	{
		if( _instance != null ) return;
		
		_instance = this;
		_list = new List<Record>();
	}
	
	public static void CancelCalls()
	{
		// Stops every running fetch on the instance, so no fetched or fail signal follows;
		// ON_CANCEL_CALLS is the only outcome listeners get.
		_instance.StopAllCoroutines();
		ON_CANCEL_CALLS.Dispatch();
	}
	
	
	
	//----------------------------------------------------------------------
	// FRONT END LEADERBOARD RECORD FETCH -------------
	//----------------------------------------------------------------------
	
	public static void GetRecords( Mountain m, float record, int id )
	{
		ON_RECORDS_FETCH_START.Dispatch();
		
		_instance.StartCoroutine( GetRecordsFromServer( m, record, id ) );
	}

	public static void GetFriendsRecords( World w, Mountain m, List<string> friendIDs )
	{
		_instance.StartCoroutine( GetFBRecordsFromServer( w, m, friendIDs ) );
	}
	
	
	private static IEnumerator GetFBRecordsFromServer( World world, Mountain mountain, List<string> friends )
	{
		_list.Clear();
		
		// The friends list goes as one comma-joined form field. With no timeout loop, this request
		// waits as long as the download takes, and a transport error or a reply of "0" dispatches
		// nothing.
		string URL = Constants.SERVER + GET_FB_RECORDS;
		
		Debug.Log( "GET FB RECORDS " + string.Join(",", friends.ToArray() ) + " / " + ((int)mountain).ToString() + " / " + ((int)world).ToString() );
		
		WWWForm form = new WWWForm();
		form.AddField( "mountain", ((int)mountain).ToString() );
		form.AddField( "world", ((int)world).ToString() );
		form.AddField( "friends", string.Join(",", friends.ToArray()) );
		form.AddField( "playerid", PlayerModel.id );
		
		WWW hs_post = new WWW(URL,form);
		yield return hs_post;
		if (hs_post.error != null) 
		{
			Debug.LogError( "Get Ghost Error! " + hs_post.error);
		}
		else 
		{
			Debug.Log( "ON RETURN " + hs_post.text );
			if( hs_post.text != "0" ) 
			{
				JSONObject records = new JSONObject( hs_post.text,false );
				foreach( JSONObject obj in records.list )
				{
					// Each element's fields arrive as strings; time is parsed with the invariant
					// culture, so "12.5" reads the same under any device locale.
					Record r = new Record(
						Convert.ToInt32(obj.GetField("id").str),
						float.Parse(obj.GetField("time").str, CultureInfo.InvariantCulture),
						Convert.ToInt32(obj.GetField("rank").str),
						obj.GetField("fbid").str
						);
					
					Debug.Log("RECORD: " + r.id + r.time);
					_list.Add(r);
				}
				
				ON_RECORDS_FETCHED.Dispatch(_list);
			}
		}
	}
	
	
	//----------------------------------------------------------------------
	// FRONT END LEADERBOARD RANK GET -------------
	//----------------------------------------------------------------------


	public static void GetRank( float record, Mountain mountain, int id )
	{
		ON_RANK_FETCH_START.Dispatch();
		_instance.StartCoroutine( GetRankFromServer( record, mountain, id ) );
	}


	//----------------------------
	private static IEnumerator GetRankFromServer( float record, Mountain mountain, int id )
	{
		// The record is written with the invariant culture, so 83.25 is sent as "83.25" even where
		// the locale uses a decimal comma.
		string URL = Constants.SERVER + GET_RANK + "?record=" + record.ToString(CultureInfo.InvariantCulture) + "&mountain=" + (int)mountain + "&id=" + id;
				
		WWW hs_post = new WWW(URL);
		
		float timeoutCounter = 0;
		// Polls once a frame until the download finishes, fails, or the summed frame time reaches
		// the limit. Error is checked first, so an error ends as a plain failure; a timeout raises
		// ON_CONNECTION_TIMED_OUT and reports failure one second later.
		while(!hs_post.isDone && hs_post.error == null && timeoutCounter < TIMEOUT_LIMIT)
		{
			timeoutCounter += Time.deltaTime;
			yield return 0;
		}
		
		if(hs_post.error != null)
		{
			Debug.Log( "Get Rank Error: " + hs_post.error );
			ON_RANK_FETCH_FAIL.Dispatch(-1);
			yield break;
		}
		else if(timeoutCounter >= TIMEOUT_LIMIT)
		{
			Debug.Log("GET RANK TIMED OUT");
			ON_CONNECTION_TIMED_OUT.Dispatch();
			
			yield return new WaitForSeconds(1f);
			
			ON_RANK_FETCH_FAIL.Dispatch(-1);
			yield break;
		}
		
		yield return hs_post;
		
		// A reply of "-1" means no rank. Any other text is parsed as an integer, and non-numeric
		// text throws and ends the coroutine with no signal.
		if( hs_post.text != "-1" ) 
		{
			ON_RANK_FETCHED.Dispatch( new Rank( int.Parse( hs_post.text ), mountain) );
		}
		else
		{
			ON_RANK_FETCH_FAIL.Dispatch(-1);
		}
		
	}
	
	
	//----------------------------
	private static IEnumerator GetRecordsFromServer(Mountain mountain, float record, int id)
	{
		Debug.Log("GET RECORDS FROM SERVER: ?mountain="+(int)mountain+"&record="+record+"&id="+id);
		
		_list.Clear();
		
		string URL = Constants.SERVER + GET_RECORD + "?mountain="+(int)mountain+"&record="+record.ToString(CultureInfo.InvariantCulture)+"&id="+id;
		
		WWW hs_post = new WWW(URL);
		
		float timeoutCounter = 0;
		while(!hs_post.isDone && hs_post.error == null && timeoutCounter < TIMEOUT_LIMIT)
		{
			timeoutCounter += Time.deltaTime;
			yield return 0;
		}
		
		
		if(hs_post.error != null)
		{
			Debug.Log( "Get Ghost Error! " + hs_post.error);
			ON_RECORDS_FETCH_FAIL.Dispatch();
			yield break;
		}
		else if(timeoutCounter >= TIMEOUT_LIMIT)
		{
			ON_CONNECTION_TIMED_OUT.Dispatch();
			
			yield return new WaitForSeconds(1f);
			
			ON_RECORDS_FETCH_FAIL.Dispatch();
			yield break;
		}
		
		yield return hs_post; // Wait until the download is done

		// A reply of "0" is a failure; any other text is parsed and dispatched whole, without
		// building Record objects.
		if( hs_post.text != "0" ) 
		{
			JSONObject records = new JSONObject( hs_post.text,false );
			ON_RECORDS_FETCHED.Dispatch( records );
		}
		else
		{
			ON_RECORDS_FETCH_FAIL.Dispatch();
		}
	}
}
