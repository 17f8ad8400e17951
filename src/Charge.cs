using UnityEngine;

/// <summary>
/// The rider's apple charges for the race: an apple adds one, a bad apple empties them, a disco apple
/// gives unlimited charge while it lasts, and each dash spends one. ChargeEnabled while any is held.
/// </summary>
public class Charge : MonoBehaviour
{
	public static bool ChargeEnabled;

	private int _charges;
	private bool _isDisco;

	void Awake()
	{
		ChargeEnabled = false;
		AppleCollectable.ON_COLLECTED.Add(gameObject, "OnApple");
		BadAppleCollectable.ON_COLLECTED.Add(gameObject, "OnBadApple");
		DiscoAppleCollectable.ON_COLLECTED.Add(gameObject, "OnDiscoStart");
		DiscoAppleCollectable.ON_DEACTIVATE.Add(gameObject, "OnDiscoEnd");
		YakController.ON_YAK_CHARGE_SIGNAL.Add(gameObject, "OnYakCharge");
	}

	void OnApple()
	{
		_charges++;
		Refresh();
	}

	void OnBadApple()
	{
		_charges = 0;
		Refresh();
	}

	void OnDiscoStart()
	{
		_isDisco = true;
		Refresh();
	}

	void OnDiscoEnd()
	{
		_isDisco = false;
		Refresh();
	}

	/// <summary>
	/// A dash starting (true) spends a charge, except in disco time.
	/// </summary>
	void OnYakCharge(bool status)
	{
		if(status && !_isDisco) _charges--;
		Refresh();
	}

	void Refresh()
	{
		ChargeEnabled = _isDisco || _charges > 0;
	}
}
