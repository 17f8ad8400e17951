/*
 * Plays a medal's idle clip and, after a random 2 to 5 second wait, a one-shot sparkle clip. When
 * the sparkle completes, it returns to idle and draws a fresh wait. Clip names come from the medal
 * enum value, which is set in the inspector or through MedalType. None and Participation get no
 * clip played.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSpriteAnimator))]

public class AnimatedMedal : MonoBehaviour {
	private tk2dSpriteAnimator _animator;
	
	private float _sparkleTime;
	private float _sparkleCounter;
	
	[SerializeField] Medal medal;
	
	private string _SparkleAnimationName;
	private string _IdleAnimationName;
		
	void Awake () {
		_animator = GetComponent<tk2dSpriteAnimator>();
		_animator.AnimationCompleted = OnAnimationComplete;
		
		// Seconds of idle before the first sparkle; OnAnimationComplete redraws it after each
		// sparkle.
		_sparkleTime = Random.Range(2f, 5f);
		
		// A medal value X yields the clips "MedalX" and "MedalIdleX", so both must exist in the
		// animator's library.
		_SparkleAnimationName = "Medal" + medal.ToString();
		_IdleAnimationName = "MedalIdle" + medal.ToString();
		if (medal != Medal.None && medal != Medal.Participation) PlayIdle();
	}
	
	public Medal MedalType {
		set {
			medal = value;
			
			if (medal != Medal.None && medal != Medal.Participation) {
				_SparkleAnimationName = "Medal" + medal.ToString();
				_IdleAnimationName = "MedalIdle" + medal.ToString();
				PlayIdle();
			}
		}
	}
	
	void PlayIdle() {
		_animator.Play(_IdleAnimationName);
	}
	
	void PlaySparkle() {
		_animator.Play(_SparkleAnimationName);
	}
	
	void Update () {
		// Sparkles only from the idle clip, so the counter doesn't restart a running sparkle; a medal
		// without clips has none playing.
		if (_sparkleCounter > _sparkleTime && _animator.CurrentClip != null && _animator.CurrentClip.name == _IdleAnimationName) {
			PlaySparkle();
		} else {
			// Also keeps counting while the sparkle plays; only OnAnimationComplete resets the
			// counter.
			_sparkleCounter += Time.deltaTime;
		}
	}
	
	void OnAnimationComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		if (clip.name == _SparkleAnimationName) {
			_sparkleTime = Random.Range(2f, 5f);
			_sparkleCounter = 0f;
			PlayIdle();
		}
	}
}
