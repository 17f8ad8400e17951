/*
 * Tracks which wheel segment sits under the pointer and plays a click as the pointer strikes the
 * wheel's colliders. target is static, so PowerupWheelController can read the last segment entered
 * once the wheel stops.
 */
using UnityEngine;

public class PowerupPointer : MonoBehaviour {
	public static PowerupWheelItem target;
	private string _lastPowerup = string.Empty;
	private int _lastCollision = -1;

	private FX[] clicks = new FX[]{
		FX.WheelClick_1, 
		FX.WheelClick_2, 
		FX.WheelClick_3, 
		FX.WheelClick_4, 
		FX.WheelClick_5
	};

	private void OnTriggerEnter2D(Collider2D col){
		string name = col.gameObject.name;
		if(name != "Wheel" && name != "Button" && name != _lastPowerup){
			target = col.gameObject.GetComponent<PowerupWheelItem>();
			_lastPowerup = name;
		}
	}

	private void OnCollisionEnter2D(Collision2D col){
		// The previous collider's ID is compared so that repeated contacts with the same collider
		// click only once; the ID is stored after every collision.
		if(col.gameObject.name == "Wheel" && col.collider.GetInstanceID() != _lastCollision){
			Sound.PlayFromFX(clicks, 0.5f);
		}
		_lastCollision = col.collider.GetInstanceID();
	}
}
