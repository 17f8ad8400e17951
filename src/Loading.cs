/*
 * Shows and hides a loading overlay (background, animation and label) in response to signals from
 * the scene manager and the leaderboard, ghost, player, flag-bearer and purchase services. Start
 * signals set a message and show the overlay, while end, fail and cancel signals go to Hide. The
 * overlay follows the camera every frame, and the static isShowing mirrors its visibility.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

	[SerializeField] private tk2dSpriteAnimator animation;
	[SerializeField] private tk2dSprite bg; 
	[SerializeField] private tk2dTextMesh text;

	private Vector3 _vec3 = Vector3.zero;

	/// <summary>
	/// Static, so it reflects whichever Loading instance last set Show.
	/// </summary>
	public static bool isShowing= false;

	// Use this for initialization
	private void Awake () 
	{
		// Hiding before subscribing makes the overlay start invisible.
		Hide();

		SceneManager.ON_ASYNC_SCENE_SELECT.Add(gameObject,"OnSceneLoad");
		LeaderboardService.ON_RANK_FETCH_START.Add(gameObject,"OnRankFetchStart");
		LeaderboardService.ON_RECORDS_FETCH_START.Add(gameObject,"OnRecordFetchStart");
		LeaderboardService.ON_RANK_FETCHED.Add(gameObject,"Hide");
		LeaderboardService.ON_RECORDS_FETCHED.Add(gameObject,"Hide");
		LeaderboardService.ON_RANK_FETCH_FAIL.Add(gameObject,"Hide");
		LeaderboardService.ON_RECORDS_FETCH_FAIL.Add(gameObject,"Hide");
		// Timeouts show a message instead of hiding, so "Connection failed" stays up until a later
		// signal hides the overlay.
		LeaderboardService.ON_CONNECTION_TIMED_OUT.Add(gameObject,"OnConnectionTimedOut");
		LeaderboardService.ON_CANCEL_CALLS.Add(gameObject,"Hide");
		GhostService.ON_CONNECTION_TIMED_OUT.Add(gameObject,"OnConnectionTimedOut");
		PlayerService.ON_PLAYER_CREATED_START.Add(gameObject,"OnPlayerCreateStart");
		PlayerService.ON_PLAYER_CREATED.Add(gameObject,"OnPlayerCreated");
		PlayerService.ON_PLAYER_UPDATED.Add(gameObject,"OnPlayerUpdated");
		PlayerService.ON_PLAYER_UPDATE_START.Add(gameObject,"OnPlayerUpdateStart");
		PlayerService.ON_PLAYER_REQUEST_QUEUE_STARTED.Add(gameObject,"OnPlayerRequestQueueStarted");
		GhostService.ON_GHOST_UPLOAD_STARTED.Add(gameObject,"OnGhostUploadStarted");
		GhostService.ON_GHOST_UPLOADED.Add(gameObject,"OnGhostUploaded");
		GhostService.ON_GET_GHOSTS_STARTED.Add(gameObject,"OnGhostsDownloadStarted");
		GhostService.ON_ALL_GHOSTS_DOWNLOADED.Add(gameObject,"Hide");
		FlagBearerModel.ON_LOAD_START.Add(gameObject,"OnFlagBearerLoadStart");
		FlagBearerModel.ON_LOAD_END.Add(gameObject,"Hide");
		IAPService.ON_PURCHASE_STARTED.Add(gameObject,"OnPurchaseStarted");
		IAPService.ON_PURCHASE_ENDED.Add(gameObject,"Hide");

	}

	private void OnPurchaseStarted()
	{
		Text = "Contacting Server";
		Show = true;
	}

	private void OnPlayerRequestQueueStarted()
	{
		Text = "Loading Riders";
		Show = true;
	}

	private void OnConnectionTimedOut()
	{
		Text = "Connection failed";
		Show = true;
	}

	private void OnFlagBearerLoadStart()
	{
		Text = "Loading Worlds";
		Show = true;
	}

	private void OnWaitTime(bool show)
	{
		if (show)
		{
			Text = "Herding Yaks";
			Show = true;
			Debug.Log("WAIT TIME TRUE");
		}
		else
		{
			Debug.Log("WAIT TIME FALSE");
			Hide ();
		}

	}

	private void OnGhostsDownloadStarted()
	{
		Text = "Herding Yaks";
		Show = true;
	}
	 
	private void OnGhostUploadStarted()
	{
		Text = "Uploading Hooves";
		Show = true;

		
	}

	/// <summary>
	/// The overlay hides whatever bool the signal carries.
	/// </summary>
	private void OnGhostUploaded(bool value)
	{
		Hide();
	}


	private void OnPlayerUpdateStart()
	{
		Text = "Uploading Style";
		Show = true;
	}
	
	private void OnPlayerUpdated()
	{
		Hide();
	}
	
	private void OnPlayerCreateStart()
	{
		Text = "Uploading Hooves";
		Show = true;
	}
	
	private void OnPlayerCreated(PlayerObj player)
	{
		Hide();
	}

	private void Update()
	{
		// The camera position is copied with z set to zero, so the overlay follows the camera only
		// in x and y.
		_vec3= DefaultCamera.CamPos;
		_vec3.z=0;
		this.gameObject.transform.localPosition = _vec3;
	}

	private void OnSceneLoad(bool isLoading)
	{
		//Hiding if we are no longer loading, fixes the mountain select showing loading...
		if (!isLoading && text.text != "Loading")
			return;

		// This is reached when loading begins, or when it ends while the label still reads
		// "Loading". A message set by another signal is therefore left showing when a scene load
		// finishes.
		Show = isLoading;
		Text = "Loading";
	}

	private void OnRankFetchStart()
	{

		//We have a custom implementation for this one
		if( Application.loadedLevelName != "MountainSelect")
		{
			Text = "Fetching Rank";
			Show = true;
		}

	}

	private void OnRecordFetchStart()
	{
		Text = "Fetching Records";
		Show = true;
	}

	private void Hide()
	{
		Debug.Log("HIDE!!!");
		Show = false;
	}

	/// <summary>
	/// The shared flag and all three renderers are set together. On show, a paused animation
	/// resumes and any other animation starts playing; on hide, a playing animation pauses, so
	/// showing again continues from where it stopped.
	/// </summary>
	private bool Show
	{
		set{

			isShowing = value;

			Debug.Log("SHOW: "+value);
			bg.GetComponent<Renderer>().enabled = value;
			animation.GetComponent<Renderer>().enabled = value;
			text.GetComponent<Renderer>().enabled = value;

			if (value)
			{
				if (animation.Paused)
					animation.Resume();
				else
					animation.Play();
			}
			else if (animation.Playing)
			{
				animation.Pause();
			}
		}
	}

	private string Text
	{
		set
		{
			text.text = value;
		}
	}
}
