using UnityEngine;

/// <summary>
/// The rider's controls and contacts: touches drive its PlayerPhysicsController, its own signals go
/// out as statics, and its head on the ground, a death point or the finish end its run. Counts the
/// run's Stats and sends them at the finish.
/// </summary>
public class YakController : MonoBehaviour
{
	public class Stats
	{
		public int wipeouts;
		public int dashes;
		public int flips;
		public int jumps;
	}

	public static Signal ON_STATS_UPDATED = new Signal(typeof(Stats));
	public static Signal ON_YAK_AIRTIME_UPDATED = new Signal(typeof(float));
	public static Signal ON_YAK_FLIPPED_SIGNAL = new Signal(typeof(int));
	public static Signal ON_YAK_CHARGE_SIGNAL = new Signal(typeof(bool));
	public static Signal ON_YAK_AIRDRIFT_SIGNAL = new Signal(typeof(int));

	/// <summary>
	/// The head hits the ground when the line from the body to HeadCheck touches the Ground layer.
	/// </summary>
	[SerializeField] private Transform HeadCheck;

	private PlayerPhysicsController _physics;
	private Stats _stats = new Stats();
	private bool _isDead;
	private int _objectTouchFrame;

	void Awake()
	{
		_physics = GetComponent<PlayerPhysicsController>();
		_physics.OnYakFlipped.Add(gameObject, "OnYakFlipped");
		_physics.OnYakAirTimeUpdateSignal.Add(gameObject, "OnYakAirTimeUpdate");
		_physics.OnYakChargeSignal.Add(gameObject, "OnYakCharge");
		_physics.OnYakAirDriftSignal.Add(gameObject, "OnYakAirDrift");

		InputManager.ON_OBJECT_TOUCH_START.Add(gameObject, "OnObjectTouchStart");
		InputManager.ON_TOUCH_START.Add(gameObject, "OnTouchStart");
		InputManager.ON_TOUCH_END.Add(gameObject, "OnTouchEnd");
		GameController.ON_DEATH_SIGNAL.Add(gameObject, "OnPlayerDeath");
		GameController.ON_RESPAWN_SIGNAL.Add(gameObject, "OnPlayerRespawn");
	}

	/// <summary>
	/// A button's touch starts on it in the same frame, before the touch itself.
	/// </summary>
	void OnObjectTouchStart()
	{
		_objectTouchFrame = Time.frameCount;
	}

	/// <summary>
	/// With a charge a touch dashes; otherwise it jumps on the ground and steers toward its side of
	/// the screen in the air. A touch on a button or while paused is not the rider's.
	/// </summary>
	void OnTouchStart()
	{
		if(!GameController.IsPlaying || _isDead || _objectTouchFrame == Time.frameCount || Time.timeScale == 0) return;

		if(Charge.ChargeEnabled)
		{
			if(_physics.DoCharge()) _stats.dashes++;
		}
		else if(_physics.IsGrounded)
		{
			_physics.DoJump(true);
			_stats.jumps++;
		}
		else
		{
			_physics.DoAirSteer(Input.GetTouch(0).position.x < Screen.width / 2f ? -1 : 1);
		}
	}

	void OnTouchEnd()
	{
		_physics.DoJump(false);
	}

	void FixedUpdate()
	{
		if(Physics2D.Linecast(transform.position, HeadCheck.position, 1 << LayerMask.NameToLayer("Ground")))
			GameController.ON_DEATH_SIGNAL.Dispatch(Death.HitHead);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.tag == "Deathpoint")
		{
			GameController.ON_DEATH_SIGNAL.Dispatch(Death.Deathpoint);
		}
		else if(col.tag == "Finish" && !GameController.HasFinished)
		{
			GameController.Finish();
			ON_STATS_UPDATED.Dispatch(_stats);
		}
	}

	void OnPlayerDeath(Death d)
	{
		_isDead = true;
		_stats.wipeouts++;
	}

	void OnPlayerRespawn()
	{
		_isDead = false;
	}

	void OnYakFlipped(int count)
	{
		_stats.flips++;
		ON_YAK_FLIPPED_SIGNAL.Dispatch(count);
	}

	void OnYakAirTimeUpdate(float time)
	{
		ON_YAK_AIRTIME_UPDATED.Dispatch(time);
	}

	void OnYakCharge(bool status)
	{
		ON_YAK_CHARGE_SIGNAL.Dispatch(status);
	}

	void OnYakAirDrift(int direction)
	{
		ON_YAK_AIRDRIFT_SIGNAL.Dispatch(direction);
	}
}
