/*
 * Marks a wheel segment with the powerup type it awards when selected.
 */
using UnityEngine;

public class PowerupWheelItem : MonoBehaviour {

	[SerializeField] private PowerupType Type;

	public PowerupType type{ get{return Type;}}

}
