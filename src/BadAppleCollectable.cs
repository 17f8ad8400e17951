/*
 * Works like the plain apple with its own clips: a pickup raises this class's static ON_COLLECTED
 * and plays the collect clip, and the renderer is hidden when that clip completes. Death restores
 * the looping clip and visibility.
 */
using UnityEngine;

[RequireComponent ( typeof( Collectable ) ) ]
[RequireComponent( typeof( tk2dSpriteAnimator ) )]
public class BadAppleCollectable : MonoBehaviour {

	private tk2dSpriteAnimator _animator;

	// Use this for initialization
	void Awake () {
		_animator = GetComponent<tk2dSpriteAnimator>();
		_animator.AnimationCompleted = OnCollectedAnimationComplete;

		Collectable collectable = GetComponent<Collectable>();
		collectable.OnCollected.Add( gameObject, "OnCollected");

		GameController.ON_DEATH_SIGNAL.Add( gameObject , "Reset" ) ;
	}

	void Start () {
		_animator.Play( "BadAppleLoop" ) ;
	}

	public static Signal ON_COLLECTED = new Signal () ;

	public void OnCollected () {
		ON_COLLECTED.Dispatch () ;
		_animator.Play("BadAppleCollect");
	}

	private void Reset ( Death d ) {
		gameObject.GetComponent<Renderer>().enabled = true;
		_animator.Play("BadAppleLoop");
	}

	private void OnCollectedAnimationComplete (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		// Only the collect clip hides it; other clips completing are ignored.
		if( clip.name == "BadAppleCollect" ){
			_animator.StopAndResetFrame();
			gameObject.GetComponent<Renderer>().enabled = false;
		}
	}
}
