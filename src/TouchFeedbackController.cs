/*
 * When the yak air-drifts left or right, plays an "AirSteerTouch" sprite animation at the current
 * touch point, mirrored against the drift direction. It hides the sprite when the clip completes.
 */
using UnityEngine;

public class TouchFeedbackController : MonoBehaviour {
	
	[SerializeField] tk2dSpriteAnimator Animator;
	
	Vector3 _vec3 = new Vector3();
	
	// Use this for initialization
	void Awake () {
		YakController.ON_YAK_AIRDRIFT_SIGNAL.Add(gameObject, "OnYakAirDrift");
		Animator.AnimationCompleted = OnAnimationComplete;
	}
	
	void OnYakAirDrift(int direction) {
		if(direction == 1 || direction == -1){
			// A direction of 1 gives an x scale of -1 and a direction of -1 gives 1, which mirrors
			// the effect horizontally.
			_vec3.x = -direction;
			_vec3.y = 1;
			_vec3.z = 1;
			if(!Animator.gameObject.GetComponent<Renderer>().enabled) {
				Animator.gameObject.GetComponent<Renderer>().enabled = true;
			}
			
			Animator.gameObject.transform.localScale = _vec3;
			Animator.Play("AirSteerTouch");
			
			_vec3.x = InputManager.touch.x;
			_vec3.y = InputManager.touch.y;
			_vec3.z = Animator.gameObject.transform.position.z;
			
			// Only x and y follow the touch; z keeps the sprite's current value.
			Animator.gameObject.transform.position = new Vector3(InputManager.touch.x, InputManager.touch.y, Animator.gameObject.transform.position.z);
		}	
	}
	
	void OnAnimationComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		Animator.gameObject.GetComponent<Renderer>().enabled = false;
	}
}
