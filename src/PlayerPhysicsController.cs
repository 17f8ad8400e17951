/*
 * Drives a wheeled 2D body: a Rigidbody2D chassis and wheel rigidbodies joined by two WheelJoint2D
 * motors. DoJump, DoCharge and DoAirSteer only start a timed state. FixedUpdate then applies that
 * state's forces each physics step, clamps rotation and speed, and re-detects ground contact. The
 * class reports changes through signals, such as grounded, impact, airtime, flips, charge and
 * terrain. It also writes static BodyPosition, BodyRotation and CurrentTerrain, so other code can
 * read them without a reference. Ice, detected by trigger tag, changes the jump, charge and motor
 * behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerPhysicsController : MonoBehaviour {

	/*****************
 	*	PUBLIC SIGNALS
 	******************/

	public Signal OnYakAirTimeUpdateSignal = new Signal(typeof(float));
	public Signal OnYakPositionUpdateSignal = new Signal(typeof(Vector3));
	public Signal OnYakVelocitySignal = new Signal(typeof(Vector2));
	public Signal OnYakGroundedSignal = new Signal(typeof(bool));
	public Signal OnYakAirDriftSignal = new Signal(typeof(int));
	public Signal OnYakImpactSignal = new Signal(typeof(float));

	public Signal OnTerrainChangeSignal = new Signal(typeof(TerrainType));

	public Signal OnYakInAir            = new Signal();
	public Signal OnYakChargeSignal     = new Signal(typeof(bool));
	public Signal OnYakFlipped			= new Signal(typeof(int)); //Amount of rotations done

	/*****************
 	*	PRIVATE VARS
 	******************/

	private int 			_lastFlipCount;
	/// <summary>
	/// Supplies nrOfRotations, which UpdateAirSteer turns into flip events.
	/// </summary>
	private CountRotations  _rotationCounter;

	private float 	_jumpCounter = 0;
	private float 	_chargeCounter = 0;
	private float   _airSteerCounter = 0;

	/// <summary>
	/// Scratch vector reused by NeutraliseXVelocities so that it does not build a new struct for
	/// each wheel.
	/// </summary>
	private Vector2 _Vec2;
	private Vector3 _Vec3;

    private Rigidbody2D _body;

    [SerializeField]
    private List<Rigidbody2D> wheels;

    [SerializeField]
    private WheelJoint2D FrontWheelJoint, RearWheelJoint;

    [SerializeField]
    private Transform GroundCheck;
	
	//Physics
	[SerializeField]
	private float       maxRotation 			= 348;
	[SerializeField]
	private float       minRotation 			= 12;
	[SerializeField]
	private float 		maxXVelocity 			= 90.0f;
	[SerializeField] 
	private float		initialJumpHeight 		= 1000f;
	[SerializeField] 
	private float		incrementalJumpHeight 	= 280f;
	[SerializeField] 
	private float 		jumpTime 				= 0.14f;
	[SerializeField] 
	private float 		chargeTime 				= 0.4f;
	[SerializeField] 
	private float		incrementalChargeAmount = 30f;

	[SerializeField] 
	private float		minXVelocity 			= 35.0f;
	[SerializeField]
	private float 		motorSpeed  			= 1500;

	[SerializeField]
	private float 		AirSteerForce  			= 6300;

	[SerializeField]
	private float 		MaxAirSteerVelocity		= 150;

	[SerializeField]
	private float 		AirSteerTime			= 0.5f;


	private bool        _isGrounded					= false;
	private bool 		_isJumping = false;
	private bool		_isCharging = false;
	/// <summary>
	/// Holds the steer direction, not a flag. Any non-zero value also turns off RestrictRotation.
	/// </summary>
	private int 		_isAirSteering = 0; //1 = forwards, -1 = backwards

	private float 		_airTime = 0.0f;

	//Placement
	public static Vector3 BodyPosition;
	public static float BodyRotation;
	public static TerrainType CurrentTerrain = TerrainType.Regular;

	void Awake () {
		_Vec2 = new Vector2(0.0f, 0.0f);
		_Vec3 = new Vector3(0.0f, 0.0f, 0.0f);

		_rotationCounter = GetComponent<CountRotations>();


        _body = GetComponent<Rigidbody2D>();
	}

	public void OnDeath () {
		// Moving the body to y -100000 takes it out of play. Resetting the jump, charge, steer and
		// airtime state keeps an old action from carrying into the next Spawn.
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, -100000, gameObject.transform.position.z);
        _body.transform.rotation = Quaternion.identity;
        _body.angularVelocity = 0;
        IsJumping		  = false;
		IsCharging 		  = false;
		_isAirSteering 	  = 0;
		_airTime		  = 0.0f;
	}


	public void DoJump (bool status) {
		// Only changes of input matter. A press starts a jump only while grounded and not already
		// jumping. A release ends the sustained force early.
		if( status != IsJumping ) {
			if(status == true && IsGrounded && !IsJumping) {
				// A new jump clears the flip count, so charge strength after landing starts from
				// zero flips.
				_lastFlipCount = 0;
				if(IsCharging) {
					IsCharging = false;
				}
				
				Vector2 jumpVector = new Vector2(0.0f, initialJumpHeight);

                int wheelCount = wheels.Count;
                if (CurrentTerrain == TerrainType.Ice)
                {
                    // On ice the jump gets a random spin of 35000 up to 75000 torque and only a
                    // tenth of the lift. For example, 1000 becomes 100 on the body and on each
                    // wheel.
                    _body.AddTorque(Random.Range(35000, 75000));
                    _body.AddForce(jumpVector / 10);
                    for (int i = 0; i < wheelCount; i++) {
                        Rigidbody2D wheel   = wheels[i];
                        wheel.AddForce(jumpVector / 10);
                    }
                } else {
                    _body.AddForce(jumpVector);
                    for (int i = 0; i < wheelCount; i++)
                    {
                        Rigidbody2D wheel   = wheels[i];
                        wheel.AddForce(jumpVector);
                    }
                }

                
				// Restarts the window during which UpdateJump adds extra lift.
				_jumpCounter = 0;
				IsJumping = true;
			} else if(status == false) {
				IsJumping = false;
			}
		}
	}

	public void DoAirSteer (int direction) {
		// Steering works only in the air. Each call restarts the AirSteerTime window, so repeated
		// taps keep it active.
		if(!IsGrounded ) {
			_airSteerCounter = 0.0f;
			_isAirSteering = direction;
			_body.AddTorque(AirSteerForce * direction);
			OnYakAirDriftSignal.Dispatch(direction);
		}
	}

	
	public void Spawn(Vector3 pos) {
		// x velocities are cleared and the motors turned off before moving, so speed from before
		// does not carry into the new position.
		NeutraliseXVelocities();
		
		_body.transform.position = pos;
		_body.transform.rotation = Quaternion.identity;
	}

	public bool DoCharge () {
		// Returns false and leaves the timer running when a charge is already on, so it cannot be
		// extended by calling again.
		if ( !IsCharging ) {
			_chargeCounter 	= 0;
			IsCharging 	= true;
			return true;
		} else {
			return false;
		}
	}
	
	private void UpdateCharge() {
		if(IsCharging) {
            // Angular velocity is zeroed every step of a charge, which holds the body's attitude
            // while it is pushed forward.
            _body.angularVelocity = 0;
            // The chassis push grows with flips done in the air. With incrementalChargeAmount 30,
            // two flips give 60.5 and no flips give only 0.5. Each wheel gets a flat 30 along the
            // body's right vector.
            _body.AddForce(_body.transform.right * (incrementalChargeAmount * Mathf.Abs(_lastFlipCount) + 0.5f));
			int wheelCount = wheels.Count;
            for (int i = 0; i < wheelCount; i++) {
                Rigidbody2D wheel   = wheels[i];
                wheel.AddForce(_body.transform.right * incrementalChargeAmount);
			}
			_chargeCounter += Time.fixedDeltaTime;
			// With the default chargeTime of 0.4 and a 0.02 fixed step, the charge lasts about 20
			// steps.
			if(_chargeCounter > chargeTime) {
				IsCharging = false;
			}
		}
	}

	void FixedUpdate() {
		// Forces are applied first and the clamps after. UpdateState runs near the end, so the
		// rotation and speed checks in this step use the grounded state from the previous step.
		UpdateJump();
		UpdateCharge();
		UpdateAirSteer();
		RestrictRotation();
		RestrictVelocity();
		UpdateState();
		UpdateAirTime();
		OnYakVelocitySignal.Dispatch(_body.velocity);
		OnYakPositionUpdateSignal.Dispatch(_body.transform.position);
		BodyPosition = _body.transform.position;
	}
	
	private void UpdateAirTime() {
		// Airtime is reported and reset only on landing after more than 0.5 s. Shorter flights are
		// not reset here, so their time carries into the next flight.
		if(_isGrounded && _airTime > 0.5f) {
			OnYakAirTimeUpdateSignal.Dispatch(_airTime);
			_airTime = 0;
		}
		if(!_isGrounded) {
			_airTime += Time.fixedDeltaTime;
		}
	}
	
	private void UpdateAirSteer() {
		if(_isAirSteering != 0) {
			// Flips are only counted while air-steering. A change to a non-zero rotation count
			// raises one OnYakFlipped with the new total.
			if(_lastFlipCount != _rotationCounter.nrOfRotations && _rotationCounter.nrOfRotations != 0) {
				_lastFlipCount = _rotationCounter.nrOfRotations;
				OnYakFlipped.Dispatch(_lastFlipCount);
			}
			_airSteerCounter += Time.fixedDeltaTime;
			if(_airSteerCounter > AirSteerTime) {
				_isAirSteering = 0;
			}
		}
	}

	private void UpdateJump() {
        if (IsJumping) {
            // Sustained lift while the jump is held. With the defaults, each wheel gets 280 and
            // the chassis 14 (280 / 20). On ice the wheels get 14 and the chassis 0.7.
            Vector2 jumpVector = new Vector2(0, incrementalJumpHeight);

            if (CurrentTerrain == TerrainType.Ice) {
                jumpVector /= 20;
            }

            body.AddForce(jumpVector / 20);
            foreach (Rigidbody2D wheel in wheels) {
                wheel.AddForce(jumpVector);
            }

            _jumpCounter += Time.fixedDeltaTime;
            // Lift stops after jumpTime, 0.14 s by default, even if the button is still held.
            if (_jumpCounter > jumpTime) {
                IsJumping = false;
            }
        }
	}
	
	private void RestrictRotation() {
		// Published before the early return, so BodyRotation is current even while steering.
		BodyRotation = _body.transform.rotation.eulerAngles.z;
		if(_isAirSteering != 0) {
			return;
		}
		if(!IsGrounded) {
			// Euler z is in 0..360, so values above 180 are tilts one way and values below 180 are
			// tilts the other. For example, z 30 gets -200 torque, z 300 gets +200, and z 350 is
			// left alone.
			if(_body.transform.rotation.eulerAngles.z > 180.0f) {
	    		if(_body.transform.rotation.eulerAngles.z < maxRotation) {
	    			_body.angularVelocity = 0.0f;
					_body.AddTorque(200.0f);
				}
			}
			if(_body.transform.rotation.eulerAngles.z < 180.0f) {
	    		if(_body.transform.rotation.eulerAngles.z > minRotation) {
					_body.angularVelocity   = 0.0f;
					_body.AddTorque(-200.0f);
				}
			}
		}
	}

	private void RestrictVelocity() {
	    // After the finish, a grounded body gets drag 4. The wheel motors then follow its x speed
	    // until |vx| drops to 1.4 or less, and after that x velocity is zeroed.
	    if (GameController.HasFinished) {
	        if (IsGrounded) {
	            _body.drag = 4;
	        }
            
            isMotorised = true;
	        if (Mathf.Abs(_body.velocity.x) > 1.4f) {
                MotorSpeed = _body.velocity.x;
	        } else if (Mathf.Abs(_body.velocity.x) > 0) {
                _body.velocity = new Vector2(0, _body.velocity.y);
            }   

        } else if(GameController.IsPlaying) {

            // While playing, the motors drive only below minXVelocity, or always on ice. Speed is
            // capped at maxXVelocity.
            isMotorised = _body.velocity.x < minXVelocity;

			if(CurrentTerrain == TerrainType.Ice) {
				isMotorised = true;
			}

			if(_body.velocity.x > maxXVelocity) {
				_body.velocity = new Vector2(maxXVelocity, _body.velocity.y);
			}

            if (IsGrounded) {
                // On the ground and off ice, a body slower than minXVelocity is raised to it. For
                // example, vx 20 becomes 35 with the defaults.
                if (_body.velocity.x < minXVelocity && CurrentTerrain != TerrainType.Ice) {
                    _body.velocity = new Vector2(minXVelocity, _body.velocity.y);
                }
            }
        } else {
            // In any state other than playing or finished, all horizontal motion is removed and
            // the motors are off.
            NeutraliseXVelocities();
        }
	}

	void OnTriggerEnter2D(Collider2D col) {
		// Only colliders tagged "Ice" switch terrain. Leaving one always sets Regular, even if
		// another ice collider still overlaps.
		if(col.tag == "Ice") {
			OnTerrainChangeSignal.Dispatch(TerrainType.Ice);
			CurrentTerrain = TerrainType.Ice;
		}
	}

	void OnTriggerExit2D(Collider2D col) {
		if(col.tag == "Ice") {
			OnTerrainChangeSignal.Dispatch(TerrainType.Regular);
			CurrentTerrain = TerrainType.Regular;
		}
	}

	private void UpdateState() {
		// Grounded means the line from the body to GroundCheck hits the "Ground" layer.
		bool grounded = Physics2D.Linecast(_body.transform.position, GroundCheck.position, 1 << LayerMask.NameToLayer("Ground"));
		//Signal spam - have to check before setting IsGrounded
		if(IsGrounded != grounded) {
			IsGrounded = grounded;
		}
		if(IsGrounded) {
			_lastFlipCount = 0;
		}
	}

	/*****************
 	*	MUTATORS
 	******************/

	public bool IsCharging {
		// Dispatches on every write, even when the value is unchanged.
		set {
			_isCharging = value;
			OnYakChargeSignal.Dispatch(value);
		}
		get {
			return _isCharging;
		}
	}

	public bool IsJumping {
		set {
			if(_isJumping != value ) {
				_isJumping = value;
			}
		}
		get {
			return _isJumping;
		}
	}
	
	public bool IsGrounded {
		set {
			// The impact signal fires only on the air-to-ground change and carries the vertical
			// speed at landing.
			if(value == true && _isGrounded == false) {
				OnYakImpactSignal.Dispatch(_body.velocity.y);
			}
			OnYakGroundedSignal.Dispatch(value);
			_isGrounded = value;

		}
		get {
			return _isGrounded;
		}
	}

	public Rigidbody2D body {
		get {
			return _body;
		}
	}

	/*****************
 	*	WHEELHUB STUFF
 	******************/
	private void NeutraliseXVelocities() {
		// Zeroes x on the chassis and every wheel and keeps each body's own y velocity, so falling
		// or rising goes on as before.
		_Vec2.x = 0.0f;
		foreach (Rigidbody2D wheel in wheels) {
            _Vec2.y = wheel.velocity.y;
            wheel.velocity = _Vec2;
        }

        isMotorised = false;
        _Vec2.y = _body.velocity.y;
        _body.velocity = _Vec2;
        
    }

    private bool isMotorised {
        // Write-only. It switches both wheel joints' motors on or off together.
        set { FrontWheelJoint.useMotor = RearWheelJoint.useMotor = value; }
    }
    private float MotorSpeed {
        set {
            // JointMotor2D is a struct, so each motor is copied, changed and assigned back.
            // Setting motorSpeed on the returned copy alone would have no effect.
            var frontMotor = FrontWheelJoint.motor;
            frontMotor.motorSpeed = value;
            FrontWheelJoint.motor = frontMotor;

            var rearMotor = RearWheelJoint.motor;
            rearMotor.motorSpeed = value;
            RearWheelJoint.motor = rearMotor;
        }
    }
}
