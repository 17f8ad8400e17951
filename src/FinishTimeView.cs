/*
 * Writes the race's finish time, formatted by Helpers.FormatTimeStamp, into this object's text
 * mesh when the timer finishes.
 */
using UnityEngine;

public class FinishTimeView : MonoBehaviour {

	private tk2dTextMesh TextField;

	// Use this for initialization
	void Awake () {
		TextField = gameObject.GetComponent<tk2dTextMesh> ();
		Timer.OnTimerFinishSignal.Add( gameObject , "OnTimerFinish" ) ;
	}
	
	void OnTimerFinish ( float time ) {
		TextField.text = Helpers.FormatTimeStamp(time) ;
	}
}
