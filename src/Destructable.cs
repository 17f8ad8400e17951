using UnityEngine;

/// <summary>
/// On a breakable beside its ChargeableObject: ON_PLAYER_COLLIDE_DEATH when the rider touches it
/// while not dashing and without a shield, the touch that kills.
/// </summary>
public class Destructable : MonoBehaviour
{
	public static Signal ON_PLAYER_COLLIDE_DEATH = new Signal();

	private bool _playerIsCharging;

	void Awake()
	{
		YakController.ON_YAK_CHARGE_SIGNAL.Add(gameObject, "OnYakCharge");
	}

	void OnYakCharge(bool status)
	{
		_playerIsCharging = status;
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.tag == "Player" && !_playerIsCharging && PlayerPowerupController.ActivePowerup != PowerupType.Shield)
			ON_PLAYER_COLLIDE_DEATH.Dispatch();
	}
}
