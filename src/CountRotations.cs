using UnityEngine;

/// <summary>
/// Counts the rider's whole turns, signed, since it last left the ground.
/// </summary>
public class CountRotations : MonoBehaviour
{
	public int nrOfRotations;

	private PlayerPhysicsController _physics;
	private float _lastAngle;
	private float _angle;

	void Awake()
	{
		_physics = GetComponent<PlayerPhysicsController>();
	}

	void FixedUpdate()
	{
		float angle = transform.eulerAngles.z;
		_angle = _physics.IsGrounded ? 0 : _angle + Mathf.DeltaAngle(_lastAngle, angle);
		_lastAngle = angle;
		nrOfRotations = (int)(_angle / 360f);
	}
}
