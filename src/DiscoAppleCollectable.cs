/*
 * Runs a golden apple whose pickup starts a powerup window: DiscoTime raises ON_COLLECTED, counts
 * down ACTIVE_TIME seconds and raises ON_DEACTIVATE. The sprite hides when the collect clip ends
 * and returns on death.
 */
using UnityEngine;
using System.Collections;

[RequireComponent( typeof( tk2dSpriteAnimator ) )]
[RequireComponent ( typeof( Collectable ) ) ]
public class DiscoAppleCollectable : MonoBehaviour {

	private const float ACTIVE_TIME = 7f ;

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
		_animator.Play( "GoldenAppleLoop" ) ;
	}

	public static Signal ON_COLLECTED = new Signal () ;
	public static Signal ON_DEACTIVATE = new Signal () ;

	public void OnCollected () {
		_animator.Play("GoldenAppleCollect");
		StartCoroutine( "DiscoTime" ) ;
	}

	void Reset ( Death d ) {
		gameObject.GetComponent<Renderer>().enabled = true;
		_animator.Play("GoldenAppleLoop");
	}

	void OnCollectedAnimationComplete (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		if( clip.name == "GoldenAppleCollect" ){
			_animator.StopAndResetFrame();
			gameObject.GetComponent<Renderer>().enabled = false;
		}
	}

	/// <summary>
	/// The coroutine runs up to its first yield inside StartCoroutine, so ON_COLLECTED fires at
	/// pickup. Hiding the renderer does not stop the coroutine, and scaled time keeps a paused game
	/// from using up the seven seconds.
	/// </summary>
	IEnumerator DiscoTime () {
		ON_COLLECTED.Dispatch () ;
		float timer = ACTIVE_TIME ;
		while( timer >= 0f ) {
			yield return 0;
			timer -= Time.deltaTime ;
		}
		ON_DEACTIVATE.Dispatch () ;
	}
}
