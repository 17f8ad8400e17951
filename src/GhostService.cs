/*
 * Downloads, decodes, encodes and uploads ghost recordings, which map a race time to a Snapshot of
 * position, rotation, animation and time scale. The first constructor call sets up the static
 * state. AddPlayersToRace picks ids, and GetGhosts starts one download coroutine per id. Each
 * download decompresses on a GhostDecompressor, turns the JSON into snapshots with Process, and
 * adds a GhostData to LoadedGhosts. SaveGhost runs the reverse: ProcessGhostData writes only
 * changed fields, a GhostCompressor packs them, and the post's outcome is dispatched on
 * ON_GHOST_UPLOADED.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

public class GhostService
{
	private const string GET_GHOST = "getghosttph.php";
	private const string SAVE_GHOST = "saveghosttph.php";
	private const string SAVE_FLAGBEARER = "saveflagbearer.php";
	/// <summary>
	/// Counted in Time.deltaTime seconds, so it follows the game's scaled time.
	/// </summary>
	private const float TIMEOUT_LIMIT = 30;

	public static Signal GhostsDownloadCompleteSignal = new Signal(typeof(GhostData));
	public static Signal ON_GHOST_DOWNLOADED = new Signal(typeof(GhostData));
	public static Signal ON_GET_GHOSTS_STARTED = new Signal();
	public static Signal ON_ALL_GHOSTS_DOWNLOADED = new Signal();
	public static Signal ON_GHOST_UPLOADED = new Signal(typeof(bool));
	public static Signal ON_GHOST_UPLOAD_STARTED = new Signal();
	public static Signal ON_CONNECTION_TIMED_OUT = new Signal();
	public Signal GhostUploadCompleteSignal = new Signal(typeof(bool));

	private static List<int> _playersToRace;
	private static List<GhostData> _ghostDatas;
	private static GhostService _instance;

	public GhostService()
	{
		// Only the first instance initialises the static lists; later constructions change
		// nothing, and the static methods need one construction before use.
		if (_instance != null)
		{
			return;
		}
		
		_instance = this;

		_ghostDatas = new List<GhostData>();
		_playersToRace = new List<int>();
	}

	public static void ClearRacers()
	{
		// Clears the list that was given to AddPlayersToRace itself, since only its reference is
		// kept.
		_playersToRace.Clear();
	}

	public static void GetGhosts()
	{
		// Results from a previous race are dropped before any new download starts.
		_ghostDatas.Clear();
		ON_GET_GHOSTS_STARTED.Dispatch();

		if(_playersToRace.Count > 0)
		{
			// Downloads run concurrently, so ghosts are added to LoadedGhosts in arrival order,
			// not list order.
			foreach (int id in _playersToRace) 
			{
				GetGhost(id, ProgressModel.CurrentWorld, ProgressModel.CurrentMountain);
			}
		}
		else
		{
			// With no racers the completion signal fires at once, before this method returns.
			ON_ALL_GHOSTS_DOWNLOADED.Dispatch();
		}
	}
	
	private static void GetGhost(int id,  World world, Mountain mountain)
	{
		Coroutiner.StartCoroutine(GetGhostFromServer(id, world, mountain));
	}

	static IEnumerator DecompressGhost(GhostDecompressor decompressor)
	{
		while(!decompressor.IsDone)
		{
			yield return null;
		}
	}

	static IEnumerator GetGhostFromServer(int id, World world, Mountain mountain)
	{
		Debug.Log("GET GHOST: " + (int)world + " / " + (int)mountain + " / " + id);
		
		string URL = Constants.SERVER + GET_GHOST + "?id=" + id + "&world=" + (int)world + "&mountain=" + (int)mountain;
		
		WWW hs_post = new WWW(URL);
		
		float timeoutCounter = 0;
		// Loops until done, an error, or 30 accumulated seconds, yielding one frame each pass.
		while( ! hs_post.isDone && hs_post.error == null && timeoutCounter < TIMEOUT_LIMIT)  
		{
			timeoutCounter += Time.deltaTime;
			yield return 0;
		}

		//CONNECTION TIME-OUT, GIVE UP
		if(hs_post.error != null || timeoutCounter >= TIMEOUT_LIMIT)
		{
			Debug.Log("Get Ghost Error! " + hs_post.error);
			ON_CONNECTION_TIMED_OUT.Dispatch();
			// After a timeout or error, the leaderboard scene is loaded one second later.
			yield return new WaitForSeconds(1);

			SceneManager.ChangeScene("Leaderboard");
		}
		else
		{
			yield return hs_post;
			
			// An empty reply dispatches ON_ALL_GHOSTS_DOWNLOADED for the whole batch, even while
			// other downloads may still be running.
			if(hs_post.text.Length == 0)
			{
				Debug.Log("TEXT: " + hs_post.text);
				ON_ALL_GHOSTS_DOWNLOADED.Dispatch();
			}
			else
			{
				Debug.Log("Start Decompression!");
				GhostDecompressor decompressor = new GhostDecompressor();
				decompressor.compressedData = hs_post.bytes;
				decompressor.Start();
				// Waits frame by frame until the decompressor reports IsDone.
				yield return Coroutiner.StartCoroutine(DecompressGhost(decompressor));
				Debug.Log("Data Has Been Decompressed! " + id);
				
				Dictionary<float, Snapshot> Snapshots = Process(decompressor.uncompressedData);
				_ghostDatas.Add(new GhostData(id, Snapshots));
				
				// Completion is counted against the racer list, so with 3 racers the signal fires
				// when the third ghost is added.
				if(_ghostDatas.Count == _playersToRace.Count)
				{
					ON_ALL_GHOSTS_DOWNLOADED.Dispatch();
				}
				
				// References are cleared so the buffers can be collected.
				decompressor.compressedData = null;
				decompressor.uncompressedData = null;
				decompressor = null;
			}
		}
	}
	
	public static void UnCompressAndSaveToFile(string fileIn, string fileOut)
	{
		TextAsset bindata = Resources.Load("flagbearers/" + fileIn) as TextAsset;
		// Reads a bundled flagbearer resource, decompresses its text with the older helper and
		// writes the plain result to fileOut.
		string uncompressed = Helpers.DecompressStringOld(bindata.text);
		
		File.WriteAllText(fileOut, uncompressed);	
	}
	
	public static Dictionary<float, Snapshot> ProcessCompressedData(byte[] data)
	{
		return Process(Helpers.DecompressString(data));
	}

	public static Dictionary<float, Snapshot> ProcessUncompressedData(string data)
	{
		return Process(data);
	}

	static Dictionary<float, Snapshot> Process(string str)
	{
		JSONObject json = new JSONObject(str, false);
		Dictionary<float, Snapshot> snapshots = new Dictionary<float, Snapshot>();
		// These initial values match those in ProcessGhostData, so the encoder's first frame
		// writes every field unless a value equals one of these.
		float lastX = -999.65f;
		float lastY = -999.65f;
		float lastRotation = -999.65f;
		string lastAnim = "nullnull";
		float lastTimeScale = -999.65f;

		foreach (JSONObject s in json.list)
		{
			Snapshot snap = new Snapshot();
			
			// Missing fields inherit the last seen value: frames {t:0,x:1,y:2} then {t:0.1,x:3}
			// decode the second as x 3, y 2.
			if(s.GetField("x") == null)
			{
				snap.posX = lastX;
			}
			else
			{
				snap.posX = s.GetField("x").n;
				lastX = snap.posX;
			}
			
			
			
			if(s.GetField("y") == null)
			{
				snap.posY = lastY;
			}
			else
			{
				snap.posY = s.GetField("y").n;
				lastY = snap.posY;
			}
			
			
			
			if(s.GetField("r") == null)
			{
				snap.rotation = lastRotation;
			}
			else
			{
				snap.rotation = s.GetField("r").n;
				lastRotation = snap.rotation;
			}
			

			
			if(s.GetField("a") == null)
			{
				snap.timeScale = lastTimeScale;
			}
			else
			{
				snap.timeScale = s.GetField("a").n;
				lastTimeScale = snap.timeScale;
			}
			
			if(s.GetField("s") == null)
			{
				snap.spineAnimation = lastAnim;
			}
			else
			{
				snap.spineAnimation = s.GetField("s").str;
				lastAnim = snap.spineAnimation;
			}
			
			// Every frame must carry t, which becomes the dictionary key.
			snap.time = s.GetField("t").n;
			
			
			// When two frames share a time, the first one is kept.
			if(!snapshots.ContainsKey(snap.time))
				snapshots.Add(snap.time, snap);
			
		}
		
		return snapshots;
	}

	public static void SaveGhost(int playerID, World world, Mountain mountain, Dictionary<float, Snapshot> recording, float time)
	{
		ON_GHOST_UPLOAD_STARTED.Dispatch();
		Coroutiner.StartCoroutine(SaveGhostToServer(playerID, world, mountain, recording, time));
	}

	public static void StartTest(string filepath)
	{
		Coroutiner.StartCoroutine(StartUploadTest(filepath));
	}

	static IEnumerator StartUploadTest(string filepath)
	{
		TextAsset bindata = Resources.Load(filepath) as TextAsset;
		byte[] data = LZMAtools.CompressByteArrayToLZMAByteArray(Encoding.UTF8.GetBytes(bindata.text));
		
		string URL = Constants.SERVER + SAVE_GHOST;
		
		Debug.Log("START TEST - - - - - - - - - - - - - - - - - - - - - - - -");
		
		WWWForm form = new WWWForm();
		
		// The test uploads under a random id with world and mountain 1, then downloads that id and
		// logs the decompressed data.
		int id = UnityEngine.Random.Range(0, 99999);
		form.AddField("id", id.ToString());
		form.AddBinaryData("data", data, "tmp_name", "application/octet-stream");
		form.AddField("world", 1);
		form.AddField("mountain", 1);
		form.AddField("time", "1");
		
		WWW hs_post = new WWW(URL, form);
		
		yield return hs_post;
		
		if(hs_post.error != null)
		{
			Debug.LogError("Save Ghost Error! " + hs_post.error);
		}
		else
		{
			Debug.Log("ON UPLOAD: " + hs_post.text);
			Coroutiner.StartCoroutine(StartDownloadTest(id.ToString()));

		}
	}

	static IEnumerator StartDownloadTest(string id)
	{
		string URL = Constants.SERVER + GET_GHOST + "?id=" + id + "&world=1&mountain=1";
		
		WWW hs_post = new WWW(URL);
		yield return hs_post;
		
		if(hs_post.error != null)
		{
			Debug.LogError("Get Ghost Error! " + hs_post.error);
		}
		else
		{
			Debug.Log("COUNT: " + hs_post.bytes.Length);

			byte[] decompressed = LZMAtools.DecompressLZMAByteArrayToByteArray(hs_post.bytes);
			Debug.Log("OUTPUT RAW: " + Encoding.ASCII.GetString(decompressed));
		}
	}

	static IEnumerator CompressGhost(GhostCompressor compressor)
	{
		while(!compressor.IsDone)
		{
			yield return null;
		}
	}

	static IEnumerator SaveGhostToServer(int playerID, World world, Mountain mountain, Dictionary<float, Snapshot> recording, float time)
	{
		Debug.Log("Start Data Compression");
		GhostCompressor compressor = new GhostCompressor();
		compressor.data = ProcessGhostData(recording);

		compressor.Start();
		yield return Coroutiner.StartCoroutine(CompressGhost(compressor));

		Debug.Log("Data Has Been Compressed! " + playerID);
		string URL;
		// A negative player id posts to the flagbearer endpoint instead of the ghost endpoint.
		if(playerID >= 0) URL = Constants.SERVER + SAVE_GHOST;
		else URL = Constants.SERVER + SAVE_FLAGBEARER;
		
		WWWForm form = new WWWForm();

		form.AddField("id", playerID.ToString());
		form.AddBinaryData("data", compressor.compressedData, "tmp_name");
		form.AddField("world", (int)world);
		form.AddField("mountain", (int)mountain);
		// InvariantCulture keeps a dot as the decimal separator, so 12.5 is sent as "12.5"
		// whatever the device locale.
		form.AddField("time", time.ToString(System.Globalization.CultureInfo.InvariantCulture));
		
		WWW hs_post = new WWW(URL, form);
		
		yield return hs_post;
		
		if(hs_post.error != null)
		{
			Debug.LogError("Save Ghost Error! " + hs_post.error);
			ON_GHOST_UPLOADED.Dispatch(false);
		}
		else
		{
			string result = hs_post.text.Trim();
			Debug.Log("Upload status! " + result);
			// A reply with no transport error still counts as failed when its text contains
			// "error".
			if(result.IndexOf("error") != -1)
			{
				Debug.Log("Upload failed! " + result);
				ON_GHOST_UPLOADED.Dispatch(false);
			}
			else
			{
				Debug.Log("UPLOAD IS TRUE BRO " + result);
				ON_GHOST_UPLOADED.Dispatch(true);
			}
		}

		compressor.data = null;
		compressor.compressedData = null;
		compressor = null;
	}

	/*
	 * SET SERVER DATA
	 */
	public static void AddPlayersToRace(List<int> players)
	{
		Debug.Log("ADD PLAYERS TO RACE");

		// Stores the caller's list reference, so later changes to that list change the racers.
		_playersToRace = players;
	}
	
	/*
	 * GET FROM SERVER DATA
	 */
	public static List<GhostData> LoadedGhosts
	{
		get
		{
			return _ghostDatas;
		}
	}
	
	public static List<int> GetRacePlayers
	{
		get
		{
			return _playersToRace;
		}
	}

	public static JSONObject ProcessGhostData(Dictionary<float, Snapshot> rec)
	{
		JSONObject frames = new JSONObject(JSONObject.Type.ARRAY);

		float lastX = -999.65f;
		float lastY = -999.65f;
		float lastRotation = -999.65f;
		string lastAnim = "nullnull";
		float lastTimeScale = -999.65f;

		// Frames are written in the dictionary's enumeration order, each with its time.
		foreach (Snapshot s in rec.Values) 
		{
			JSONObject frame = new JSONObject(JSONObject.Type.OBJECT);
			frame.AddField("t", s.time);
			
			// Only changed fields are written, so a frame where only x changes holds just t and x,
			// and Process restores the rest.
			if(s.posX != lastX)
			{
				frame.AddField("x", s.posX);
				lastX = s.posX;
			}
			
			if(s.posY != lastY)
			{
				frame.AddField("y", s.posY);
				lastY = s.posY;
			}
			
			if(s.rotation != lastRotation)
			{
				frame.AddField("r", s.rotation);
				lastRotation = s.rotation;
			}
			
			if(s.spineAnimation != lastAnim)
			{
				frame.AddField("s", s.spineAnimation);
				lastAnim = s.spineAnimation;
			}
			
			if(s.timeScale != lastTimeScale)
			{
				frame.AddField("a", s.timeScale);
				lastTimeScale = s.timeScale;
			}
			
			frames.Add(frame);
		}
		
		return frames;
	}
}
