/*
 * Makes a kinematic block that the player breaks by touching it while charging or shielded, and
 * that otherwise kills the player on contact. The yak-charge signal keeps _playerIsCharging
 * current. Breaking the block turns it dynamic, sets off nearby blocks and spawns explosions
 * before destroying it. Every block it removes is unsubscribed from the charge signal first.
 */
using UnityEngine;

public class ChargeableObject : MonoBehaviour {

	[SerializeField]
	private GameObject ExplosionPrefab ;

	private bool _playerIsCharging ;
	private bool _impacted ;
	private Vector2 _pos ;

	private static Collider2D[] blastColliders ;

	private Rigidbody2D body ;

	// Use this for initialization
	void Awake () {
		body = GetComponent<Rigidbody2D>() ;
		body.isKinematic = true ; 
	}

	void Start () {
		YakController.ON_YAK_CHARGE_SIGNAL.Add( gameObject , "OnYakCharge") ;
	}

	void OnYakCharge ( bool status ) {
		_playerIsCharging = status ;
	}

	public void DoImpact () {
		if( !_impacted ){
			body.isKinematic = false ;
			gameObject.layer = LayerMask.NameToLayer( "NonDestructable" ) ; 
			_impacted = true ;	
			ApplyForceToSurroundingBoulders() ;
			GameObject explode = (GameObject) Instantiate( ExplosionPrefab ) ; 
			explode.transform.position = new Vector3( gameObject.transform.position.x , gameObject.transform.position.y , explode.transform.position.z ) ;
			YakController.ON_YAK_CHARGE_SIGNAL.Remove( gameObject , "OnYakCharge" ) ;
			Destroy( gameObject ) ;
		}
	}

	void ApplyForceToSurroundingBoulders(){
		_pos.x = transform.position.x ;
		_pos.y = transform.position.y ;
		// Radius 30 around this object's x and y; the result replaces the shared static array on
		// every call.
		blastColliders = Physics2D.OverlapCircleAll( _pos, 30f);
		foreach( Collider2D c2d in blastColliders ){
			if( c2d.gameObject.tag == "NonDestructable" ){
				Rigidbody2D rb = c2d.gameObject.GetComponent<Rigidbody2D>();
				rb.isKinematic = false ;
				// Integer Range excludes the maximum, so the torque falls in -250 to 249.
				rb.AddTorque ( Random.Range ( -250 , 250 ) ) ;
				rb.AddExplosionForce( 130f , new Vector3( gameObject.transform.position.x - 10f , gameObject.transform.position.y , gameObject.transform.position.z ) , 200f ) ;
				c2d.gameObject.layer = LayerMask.NameToLayer( "NonDestructableDestroyed" ) ; 
				YakController.ON_YAK_CHARGE_SIGNAL.Remove( c2d.gameObject , "OnYakCharge" ) ;
			}

			// The overlap also finds this object, so the instance id check keeps it from being
			// handled twice; other Destructable blocks are destroyed outright, without a blast of
			// their own.
			if( c2d.gameObject.tag == "Destructable" && c2d.gameObject.GetInstanceID() != gameObject.GetInstanceID() ){
				GameObject explode = (GameObject) Instantiate( ExplosionPrefab ) ; 
				explode.transform.position = new Vector3( c2d.gameObject.transform.position.x , c2d.gameObject.transform.position.y , explode.transform.position.z  ) ;
				YakController.ON_YAK_CHARGE_SIGNAL.Remove( c2d.gameObject , "OnYakCharge" ) ;
				Destroy( c2d.gameObject );
			}
		}
	}

	void OnTriggerEnter2D ( Collider2D collision ) {
		if( collision.gameObject.tag == "Player" ){
			// A shield counts only before impact; a charging touch after impact reaches DoImpact,
			// whose guard makes it do nothing. Without charge or shield, touching an intact block
			// dispatches a BoxCollision death.
			if ( _playerIsCharging || ( PlayerPowerupController.ActivePowerup == PowerupType.Shield && !_impacted ) ) { 
				//player is charging or has a shield
				DoImpact() ;
			} else {
				if( !_impacted ){
					GameController.ON_DEATH_SIGNAL.Dispatch( Death.BoxCollision ) ;
				}
			}
		} 
	}
}
