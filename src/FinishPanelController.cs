/*
 * Shows the end-of-race results panel and drives what follows from it. Stats, coins and finish
 * position arrive through signals and fill the text fields. The timer's finish signal reveals and
 * tweens in the panel, shows times and medals, plays a result sound and checks for endings. After
 * the tween, the player gets an id if needed, then rank requests chain through ON_RANK_FETCHED
 * callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween ;

public class FinishPanelController : MonoBehaviour {

	[SerializeField]
	private ClickButton MarketButton ;
	
	[SerializeField]
	private GameObject Panel ;

	[SerializeField]
	private tk2dTextMesh ThisRaceTimeValue ;
	[SerializeField]
	private tk2dTextMesh BestRaceTimeValue ;
	[SerializeField]
	private AnimatedMedal ThisMedal ;
	[SerializeField]
	private AnimatedMedal BestMedal ;

	[SerializeField]
	private tk2dTextMesh WipeoutsValue ;
	[SerializeField]
	private tk2dTextMesh DashesValue ;
	[SerializeField]
	private tk2dTextMesh FlipsValue ;
	[SerializeField]
	private tk2dTextMesh CoinsValue ;
	[SerializeField]
	private tk2dTextMesh RankValue ;
	
	[SerializeField]
	private tk2dTextMesh MovementValue ;
	[SerializeField]
	private GameObject MovementObject ;

	[SerializeField]
	private SpineSkinController SpineCharacter ;

	[SerializeField]
	private PositionText PosText ;

	[SerializeField]
	private ClickButton RetryButton ;
	[SerializeField]
	private ClickButton NextMountainButton ;
	[SerializeField]
	private ClickButton LevelSelectButton ;

	/// <summary>
	/// Rank of the new time, kept so OnOldRecordFetched can measure how many places the player
	/// moved.
	/// </summary>
	private int _newRank;
	/// <summary>
	/// Best time stored before this race; 0 means no earlier record.
	/// </summary>
	private float _previousBest;
	private float _time;

	public static Signal NEW_RECORD_SET_SIGNAL = new Signal();
	public static Signal NEW_MEDAL_ACHEIVED = new Signal(typeof(Medal));
	public static Signal NEW_MOUNTAIN_UNLOCKED = new Signal(typeof(Mountain));

	/// <summary>
	/// This class both raises and listens to ON_GAME_COMPLETE, so any dispatch of it schedules the
	/// ending scene.
	/// </summary>
	public static Signal ON_GAME_COMPLETE = new Signal( typeof( int ) );

	// Use this for initialization
	void Awake () {
		Timer.OnTimerFinishSignal.Add( gameObject, "OnRaceFinish" );
		YakController.ON_STATS_UPDATED.Add( gameObject, "OnStatsReceived" );
		CoinCounter.ON_COIN_STATS_UPDATED.Add( gameObject, "OnCoinStatsReceived");
		PositionalCounter.ON_FINISH_POSITION_UPDATED.Add( gameObject, "OnPositionReceived" );
		RetryButton.ON_CLICK.Add( gameObject, "OnRetry"); 
		NextMountainButton.ON_CLICK.Add( gameObject, "OnNextMountain"); 
		LevelSelectButton.ON_CLICK.Add( gameObject, "OnLevelSelect"); 
		MarketButton.ON_CLICK.Add (gameObject, "OnMarketButton");
		ON_GAME_COMPLETE.Add( gameObject, "OnGameComplete" );

		// Stays disabled until GetRank runs, so it cannot be used before the rank flow has
		// started.
		NextMountainButton.isEnabled = false;
	}

	void Start () {
		isShowing = false;
	}

	/// <summary>
	/// Write-only; it toggles child MeshRenderers and leaves every object active, so the listeners
	/// keep working while the panel is hidden.
	/// </summary>
	private bool isShowing {
		set {
			MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>() ;
			foreach( MeshRenderer rend in renderers ){
				rend.enabled = value;
			}
		}
	}

	/// <summary>
	/// The ending follows once the panel has been seen; the record upload runs on the Coroutiner and
	/// goes on.
	/// </summary>
	void OnGameComplete () {
		StartCoroutine( ShowEnding() ) ;
	}

	IEnumerator ShowEnding () {
		// WaitForSeconds uses scaled time, so the five second wait stalls while timeScale is 0.
		yield return new WaitForSeconds( 5f ) ;
		SceneManager.ChangeScene( "GameComplete" ) ;
	}

	void OnMarketButton () {
		SceneManager.ChangeScene("Market");
	}

	void OnLevelSelect () {
		AdService.ShowAd();
		SceneManager.ChangeScene( "MountainSelect" ) ;
	}

	void OnRetry () {
		AdService.ShowAd();
		SceneManager.ChangeScene( "Leaderboard" ) ;
	}

	void OnNextMountain () {
		// Disabling and unsubscribing first keeps a second click from advancing the mountain
		// twice; CurrentMountain is set before the scene change so the next scene reads it.
		NextMountainButton.isEnabled = false;
		NextMountainButton.ON_CLICK.Remove( gameObject, "OnNextMountain"); 
		Mountain nextMountain = ProgressModel.GetNextMountain () ;
		ProgressModel.CurrentMountain = nextMountain ;
		AdService.ShowAd();
		SceneManager.ChangeScene( "Leaderboard" ) ;
	}

	private void OnPositionReceived ( int pos ) {
		PosText.SetPosition( pos ) ;
	}

	private void OnCoinStatsReceived ( CoinCounter.Stats stats ) {
		CoinsValue.text = stats.collected + "/" + stats.total ;
	}

	private void OnStatsReceived ( YakController.Stats stats ) {
		WipeoutsValue.text = stats.wipeouts.ToString() ;
		DashesValue.text = stats.dashes.ToString() ;
		FlipsValue.text = stats.flips.ToString() ;
	}

	private void OnRaceFinish ( float time ) {
		isShowing = true ;
		_time = time ;
		// Read before HasSetNewRecord is called, and kept for GetRank and the rank callbacks.
		_previousBest = PlayerModel.GetRecord( ProgressModel.CurrentMountain ) ;
		// Moves the panel to its parent's origin over one second after a half second delay; the
		// rank flow starts only when this tween completes.
		HOTween.To( gameObject.transform , 1f , new TweenParms().Prop( "localPosition" , new Vector3( 0f , 0f , 0f )).Ease( EaseType.EaseOutElastic ).Delay( 0.5f ).OnComplete( OnTweenedInCompleted ));
		Debug.Log( PlayerModel.skin + " / " + PlayerModel.hairColor + " / " + PlayerModel.skinColor + " / " + PlayerModel.furColor + " / " + PlayerModel.boneColor);
		SpineCharacter.ApplySkin( PlayerModel.skin , PlayerModel.hairColor , PlayerModel.skinColor , PlayerModel.furColor , PlayerModel.boneColor , SpineSkinController.SkinType.Full ) ;
		SetRaceTimes( _time , _previousBest ) ;
		if( PlayerModel.HasSetNewRecord( ProgressModel.CurrentMountain , time ) ){
			Sound.PlayFX( FX.FinishSuccess ) ;
		} else {
			Sound.PlayFX( FX.FinishFailure ) ;
		}
		// Runs at once, not after the tween, so a game-complete dispatch can start its five second
		// wait while the panel is still arriving.
		CheckForGameCompletion();
	}

	/// <summary>
	/// Checks endings from highest to lowest and dispatches at most one. Ending 3 fires when every
	/// Mountain value has a gold record and it is unseen. Ending 2 fires when every mountain has an
	/// earned medal and HasSeenEnding is below 2. Ending 1 fires when Rex has a nonzero record with
	/// a medal other than None and no ending was seen. For example, with HasSeenEnding 1 and all
	/// medals earned but one not gold, ending 2 fires.
	/// </summary>
	private void CheckForGameCompletion () {
		Mountain[] mountains = (Mountain[]) System.Enum.GetValues(typeof(Mountain));
		bool allGold = true ;
		foreach( Mountain m in mountains ){
			if( FlagBearerModel.GetMedalFromTime( m , PlayerModel.GetRecord( m )) != Medal.Gold ){
				allGold = false ;
			} 
		}
		if( allGold && PlayerModel.HasSeenEnding != 3 ){
			Debug.Log("ON GAME COMPLETE: 3");
			PlayerModel.OnGameComplete(3) ;
			ON_GAME_COMPLETE.Dispatch( 3 ) ;
		} else {
			bool allComplete = true ;
			foreach( Mountain m in mountains ){
				Medal medal = FlagBearerModel.GetMedalFromTime( m , PlayerModel.GetRecord( m )) ;
				if( medal == Medal.None || medal == Medal.Unearned ){
					allComplete = false ;
				} 
			}
			Debug.Log(PlayerModel.HasSeenEnding + " / meddald? " + allComplete);
			if( allComplete && PlayerModel.HasSeenEnding < 2 ){
				Debug.Log("ON GAME COMPLETE: 2");
				PlayerModel.OnGameComplete(2) ;
				ON_GAME_COMPLETE.Dispatch( 2 ) ;
			} else {
				// Here only Medal.None is excluded, so an Unearned medal still passes.
				if( PlayerModel.GetRecord( Mountain.Rex ) != 0f && FlagBearerModel.GetMedalFromTime( Mountain.Rex , PlayerModel.GetRecord( Mountain.Rex )) != Medal.None && PlayerModel.HasSeenEnding == 0 ){
					Debug.Log("ON GAME COMPLETE: 1");
					PlayerModel.OnGameComplete ( 1 ) ;
					ON_GAME_COMPLETE.Dispatch( 1 ) ;
				}
			}
		}
	}

	private void OnTweenedInCompleted () {
		// An id below 0 means none yet, so the rank fetch waits for OnPlayerIdAssigned.
		if( PlayerModel.id < 0 ){
			PlayerService.ON_PLAYER_ID_ASSIGNED.Add( gameObject , "OnPlayerIdAssigned" ) ; 
			Coroutiner.StartCoroutine( PlayerService.AssignLocalPlayerID( PlayerModel.riderName , PlayerModel.yakName , PlayerModel.nationality , PlayerModel.skin , PlayerModel.colors ) ) ;
		} else {
			GetRank( _time , _previousBest ) ;
		}
	}

	private void OnPlayerIdAssigned ( int id ) {
		PlayerService.ON_PLAYER_ID_ASSIGNED.Remove( gameObject , "OnPlayerIdAssigned" ) ; 
		// An id of 0 ends the flow: no rank is fetched and the next-mountain button stays
		// disabled.
		if( id != 0 ){
			PlayerService.SelectPlayer( id ) ;
			GetRank( _time , _previousBest ) ;
		}
	}

	private void SetRaceTimes ( float ThisTime , float BestTime ) {
		ThisRaceTimeValue.text = Helpers.FormatTimeStamp( ThisTime ) ;
		BestRaceTimeValue.text = Helpers.FormatTimeStamp( BestTime ) ;
		// Green when faster than the best or with no best yet; an equal time shows red. For
		// example, 62.4 against 65.0 is green.
		ThisRaceTimeValue.color = ( ThisTime < BestTime || BestTime == 0f ) ? ColorPallette.DARK_GREEN_COLOR : ColorPallette.DARK_RED_COLOR ;

		Medal ThisMedalType = FlagBearerModel.GetMedalFromTime( ProgressModel.CurrentMountain , ThisTime );
		Medal BestMedalType = FlagBearerModel.GetMedalFromTime( ProgressModel.CurrentMountain , BestTime );
		// None and Unearned hide the medal instead of showing a type.
		if( ThisMedalType == Medal.None || ThisMedalType == Medal.Unearned){
			ThisMedal.GetComponent<Renderer>().enabled = false;
		} else {
			ThisMedal.MedalType = ThisMedalType ;
		}
		if( BestMedalType == Medal.None || BestMedalType == Medal.Unearned){
			BestMedal.GetComponent<Renderer>().enabled = false;
		} else {
			BestMedal.MedalType = BestMedalType ;
		}
	}

	/// <summary>
	/// Slower than an existing best shows the rank of the best. Otherwise it fetches the new time's
	/// rank, then, when there is an old best, chains to its rank to show how far the player moved.
	/// </summary>
	private void GetRank ( float time , float best ){
		if( time > best && best != 0f ){
			LeaderboardService.ON_RANK_FETCHED.Add( gameObject , "OnRankFetched" ) ;
			LeaderboardService.GetRank( best , ProgressModel.CurrentMountain , PlayerModel.id ) ;
		} else {
			LeaderboardService.ON_RANK_FETCHED.Add( gameObject , "OnNewRankFetched" ) ;
			LeaderboardService.GetRank( time , ProgressModel.CurrentMountain , PlayerModel.id ) ;
			NEW_RECORD_SET_SIGNAL.Dispatch();
		} 

		// Every mountain but Rex enables the next-mountain button once the rank flow starts.
		NextMountainButton.isEnabled = ( ProgressModel.CurrentMountain == Mountain.Rex ) ? false : true ; 

		Medal previousMedal = FlagBearerModel.GetMedalFromTime( ProgressModel.CurrentMountain , _previousBest ) ;
		Medal newMedal = FlagBearerModel.GetMedalFromTime( ProgressModel.CurrentMountain , time ) ;
		// Compares the enum's numeric values, so a medal declared later in Medal counts as better.
		if( (int)newMedal > (int)previousMedal ){
			NEW_MEDAL_ACHEIVED.Dispatch( newMedal );
		}
		// Fires when the earlier best earned Medal.None, whatever the new time earned.
		if( NextMountainButton.isEnabled && previousMedal == Medal.None && ProgressModel.CurrentMountain != Mountain.Rex ){
			NEW_MOUNTAIN_UNLOCKED.Dispatch( ProgressModel.GetNextMountain()  );
		}
	}

	private void OnNewRankFetched ( Rank newrank ) {
		// Removing itself before adding OnOldRecordFetched means the second fetch's result reaches
		// only that handler.
		LeaderboardService.ON_RANK_FETCHED.Remove( gameObject , "OnNewRankFetched" ) ;
		_newRank = newrank.rank ;
		RankValue.text = _newRank.ToString();
		if( _previousBest == 0f ) return ;
		LeaderboardService.ON_RANK_FETCHED.Add( gameObject, "OnOldRecordFetched");
		LeaderboardService.GetRank( _previousBest , ProgressModel.CurrentMountain , PlayerModel.id );
	}

	private void OnOldRecordFetched ( Rank oldrank ) {
		LeaderboardService.ON_RANK_FETCHED.Remove( gameObject , "OnOldRecordFetched" ) ;
		// A positive difference means the player climbed: old rank 40 and new rank 25 show 15 and
		// turn the rank green. No change or a drop shows nothing.
		int rankdiff = oldrank.rank - _newRank ;
		if( rankdiff > 0 ){
			MovementObject.SetActive( true );
			MovementValue.text = rankdiff.ToString();
			RankValue.color = ColorPallette.DARK_GREEN_COLOR ;
		}
	}

	private void OnRankFetched ( Rank rank ) {
		LeaderboardService.ON_RANK_FETCHED.Remove( gameObject , "OnRankFetched" ) ;
		RankValue.text = rank.rank.ToString();
	}
}
