/*
 * Animates a coin that sparkles at random intervals and can be pulled toward the player by the
 * magnet powerup. It reports itself through static signals, once on Start and once per pickup.
 * After the collect clip ends, it disables its renderer and collider through the isActive setter.
 */
using UnityEngine;

[RequireComponent( typeof( tk2dSpriteAnimator ) )]
[RequireComponent ( typeof( Collectable ) ) ]
public class CoinCollectable : MonoBehaviour {

	public static Signal ON_COIN_COLLECTED = new Signal();
	public static Signal ON_COIN_INITIATED = new Signal();

	private tk2dSpriteAnimator _animator;
	private float _sparkleTime ;
	private float _sparkleCounter ;
	private Collectable collectable;
	private bool _isOnCamera = false; 
	private bool _isActive = true; 

	public float id = -1 ;

	// Use this for initialization
	void Awake () {
		_animator = GetComponent<tk2dSpriteAnimator>();
		_animator.AnimationCompleted = OnCollectedAnimationComplete;
		collectable = GetComponent<Collectable>();
		collectable.OnCollected.Add( gameObject, "OnCollected");

		// Each coin waits 0.6 to 1 second between sparkles, so neighbouring coins do not flash
		// together.
		_sparkleTime = Random.Range ( 0.6f , 1f ) ; 
		if( Application.loadedLevelName == "Play" ){ isActive = true; }
	}

	void Start ( ) {
		ON_COIN_INITIATED.Dispatch();
		_animator.Play( "CoinIdle" ) ; 
	}
	
	// Update is called once per frame
	void Update () {
		// The counter runs only while CoinIdle plays; CoinLoop returns to CoinIdle on completion,
		// which restarts the wait.
		if( _animator.Paused || !_animator.IsPlaying("CoinIdle") || !_isActive ) return ;
		if( _sparkleCounter > _sparkleTime ){
			_animator.Play( "CoinLoop" ) ;
			_sparkleCounter = 0f ;
		} else {
			_sparkleCounter += Time.deltaTime ;
		}
		if( !gameObject.GetComponent<Renderer>().enabled || Time.timeScale == 0f ) return;
	}

	void FixedUpdate () {
		if( PlayerPowerupController.ActivePowerup == PowerupType.Magnet ) {
			_isOnCamera = PlayCamera.IsObjectOnCamera( gameObject.transform ) ;
		}
		// In FixedUpdate Time.deltaTime equals the fixed step, so with a 0.02 s step a coin moves
		// 0.8 units toward the player each step.
		if( _isOnCamera && PlayerPowerupController.ActivePowerup == PowerupType.Magnet ){
		    float magnetPower = 40f ;
			float step = magnetPower * Time.deltaTime;
		    this.transform.position = Vector3.MoveTowards(transform.position, PlayerPhysicsController.BodyPosition , step);
		}
	}

	bool isActive {
		set {
			_isActive = value ;
			gameObject.GetComponent<Renderer>().enabled = value ;
			gameObject.GetComponent<Collider2D>().enabled = value ;
		}
	}

	public void OnCollected () {
		// Once deactivated, further pickups neither dispatch nor replay the clip.
		if( !_isActive ) return ;
		ON_COIN_COLLECTED.Dispatch () ;
		_animator.Play("CoinCollect");
	}

	private void OnCollectedAnimationComplete (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		if( clip.name == "CoinCollect" ){
			_animator.StopAndResetFrame();
			isActive = false ;
		}
		if( clip.name == "CoinLoop" ){
			_animator.Play("CoinIdle");
		}
	}
}
