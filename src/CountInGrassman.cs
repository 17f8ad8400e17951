/*
 * Drives a character's Spine animation from the count-in signals: it shows idle after Start, plays
 * countdown when the count-in starts, and returns to idle when the count-in completes.
 */
using UnityEngine;
using Spine;

public class CountinGrassman : MonoBehaviour {

	SpineAnimationController SpineAnimation;

	void Awake(){
		SpineAnimation = GetComponent <SpineAnimationController>();
		CountIn.OnCountInStartSignal.Add(gameObject, "OnCountInStart");
		CountIn.OnCountInCompleteSignal.Add(gameObject, "OnCountInComplete");
	}

	void Start(){
		SpineAnimation.UpdateState("idle", true);
	}

	private void OnCountInStart(){
		SpineAnimation.UpdateState("countdown");
	}

	private void OnCountInComplete(){
		SpineAnimation.UpdateState("idle", true, true);
	}

}
