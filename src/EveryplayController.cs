/*
 * Drives Everyplay recording from game signals. Recording starts with the race and pauses and
 * resumes with the pause button. It stops two seconds after the timer finishes or on scene change,
 * and the replay button opens the sharing dialog.
 */
using UnityEngine;
using System.Collections;

public class EveryplayController : MonoBehaviour {

	[SerializeField]
	private ClickButton ReplayButton;

	// Use this for initialization
	void Awake () {
		PauseButton.ON_PAUSE_TOGGLE.Add(gameObject, "OnPauseToggle");
		GameController.ON_GAME_START_SIGNAL.Add(gameObject, "OnStart");
		Timer.OnTimerFinishSignal.Add(gameObject, "OnFinish");
		SceneManager.ON_ASYNC_SCENE_SELECT.Add(gameObject, "OnSceneChange");

		ReplayButton.ON_CLICK.Add (gameObject, "OnReplay");

		//Every play settings
		Everyplay.SetMaxRecordingMinutesLength(5);

	}

	void OnStart() {
		Everyplay.StartRecording();
	}

	/// <summary>
	/// Metadata is set before the delayed stop, tagging the recording with the mountain and the
	/// formatted finish time.
	/// </summary>
	void OnFinish( float time ) {
		Everyplay.SetMetadata("mountain",ProgressModel.CurrentMountain.ToString() );
		Everyplay.SetMetadata("time", Helpers.FormatTimeStamp( time ) );
		StartCoroutine("DelayedFinish");
	}

	IEnumerator DelayedFinish() {
		float timer = 0f ;
		while ( timer < 2f ) {
			yield return 0;
			timer += Time.deltaTime ;
		}
		Everyplay.StopRecording();
	}

	void OnReplay() {
		// A replay click within the two second delay stops recording before the modal opens.
		if( Everyplay.IsRecording() ) Everyplay.StopRecording() ;
		Everyplay.ShowSharingModal();
	}

	void OnPauseToggle ( bool status ) {
		if ( status && Everyplay.IsRecording() ) 
			Everyplay.PauseRecording();
		else if (!status && Everyplay.IsPaused()) 
			Everyplay.ResumeRecording();
	}


	void OnSceneChange( bool status ) {
		if( Everyplay.IsRecording() )
			Everyplay.StopRecording();
	}
}
