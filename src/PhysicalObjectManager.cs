/*
 * Holds the child rigidbodies kinematic from Awake. After five seconds of fixed time, it destroys
 * each one that falls below YKillThreshold.
 */
using UnityEngine;

public class PhysicalObjectManager : MonoBehaviour {

	[SerializeField]
	private float YKillThreshold = -700f ;

	private const float KILL_CHECK_TIME = 5f ;
	Rigidbody2D[] bodies ;
	int bodyCount ;

	private float _killCounter ;

	void Awake () {
		bodies = GetComponentsInChildren<Rigidbody2D>() ;
		bodyCount = bodies.Length ;
		foreach( Rigidbody2D rb in bodies ){
			rb.isKinematic = true ;
		}
	}

	void FixedUpdate () {
		if( _killCounter > KILL_CHECK_TIME ){
			for( int i = 0 ; i < bodyCount ; i++ ) {
				// Destroyed bodies compare equal to null in Unity, so entries already removed are
				// skipped.
				if( bodies[i] != null ){
					if( bodies[i].transform.position.y < YKillThreshold ){
						Destroy( bodies[i].gameObject );
					}
				}
			}
		} else {
			_killCounter += Time.fixedDeltaTime ; 
		}
	}
}
