/*
 * Shows a collectable apple that idles until its Collectable reports a pickup. It then raises
 * ON_COLLECTED, plays the collect clip and hides its renderer once a clip completes. The death
 * signal restores idle and visibility, so the apple returns for the next attempt.
 */
using UnityEngine;

[RequireComponent( typeof( tk2dSpriteAnimator ) )]
[RequireComponent ( typeof( Collectable ) ) ]
public class AppleCollectable : MonoBehaviour {

	private tk2dSpriteAnimator _animator;

	// Use this for initialization
	void Awake () {
		_animator = GetComponent<tk2dSpriteAnimator>();
		_animator.AnimationCompleted = OnCollectedAnimationComplete;

		Collectable collectable = GetComponent<Collectable>();
		collectable.OnCollected.Add( gameObject, "OnCollected");

		GameController.ON_DEATH_SIGNAL.Add( gameObject , "Reset" ) ;
	}

	void Start ( ) {
		_animator.Play( "AppleIdle" ) ;
	}

	/// <summary>
	/// Static, so every apple shares one signal.
	/// </summary>
	public static Signal ON_COLLECTED = new Signal () ;

	public void OnCollected () {
		ON_COLLECTED.Dispatch () ;
		_animator.Play("AppleCollect");
	}

	private void Reset ( Death d ) {
		_animator.Play("AppleIdle");
		gameObject.GetComponent<Renderer>().enabled = true;
	}

	private void OnCollectedAnimationComplete (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		_animator.StopAndResetFrame();
		gameObject.GetComponent<Renderer>().enabled = false;
	}
}
