/*
 * A radio-style switch: a touch turns it on and announces this on the static ON_SWITCHED_INTERNAL,
 * so every other subscribed switch turns off unless its overrideGlobals is set. It listens to
 * InputManager touch-start signals, and also to the loading-modal variant when
 * OverrideLoadingModals is set. ON_SWITCHED tells outside code only when this switch turns on.
 */
using UnityEngine;

public class SwitchButton : MonoBehaviour 
{
	[SerializeField] private tk2dSprite OnGraphic;
	[SerializeField] private tk2dSprite OffGraphic;
	[SerializeField] private bool OverrideLoadingModals;

	private bool _status = false;
	private bool _overrideGlobals;
	private static Color INACTIVE = new Color(.45f,.45f,.45f);
	private static Color ACTIVE = new Color(1f,1f,1f);
	private BoxCollider2D ButtonCollider;

	public Signal ON_SWITCHED = new Signal();
	/// <summary>
	/// Shared by all instances, so a dispatch from one switch reaches every subscribed switch,
	/// including itself; OnSwitchInternal ignores its own.
	/// </summary>
	protected static Signal ON_SWITCHED_INTERNAL = new Signal(typeof(SwitchButton));

	private bool _isEnabled = true;

	private void Awake()
	{
		ButtonCollider = GetComponent<BoxCollider2D>();
		AddInputListeners();
	}

	/// <summary>
	/// Re-enabling restores the collider, the listeners and the full-brightness off graphic that
	/// Disable greyed out.
	/// </summary>
	private void OnEnable()
	{
		ButtonCollider.enabled = true;
		AddInputListeners();
		OffGraphic.color = ACTIVE;
		
	}

	/// <summary>
	/// Unlike setting isEnabled to false, this keeps the graphics visible, only greying the off
	/// sprite and stopping input.
	/// </summary>
	public void Disable()
	{
		ButtonCollider.enabled = false;
		RemoveInputListeners();
		OffGraphic.color = INACTIVE;
	}

	private void AddInputListeners()
	{
		InputManager.ON_OBJECT_TOUCH_START.Add(gameObject,"OnObjectTouch");
		ON_SWITCHED_INTERNAL.Add(gameObject,"OnSwitchInternal");

		if (OverrideLoadingModals)
		{
			InputManager.ON_OBJECT_TOUCH_START_LOADING.Add(gameObject,"OnObjectTouch");
		}
	}

	private void RemoveInputListeners()
	{
		InputManager.ON_OBJECT_TOUCH_START.Remove(gameObject,"OnObjectTouch");
		ON_SWITCHED_INTERNAL.Remove(gameObject,"OnSwitchInternal");

		if (OverrideLoadingModals)
		{
			InputManager.ON_OBJECT_TOUCH_START_LOADING.Remove(gameObject,"OnObjectTouch");
		}
	}
	
	private void OnObjectTouch(int instanceID)
	{
		// Only a touch on this object counts, and only while the switch is off and enabled, so a
		// switch that is on cannot be turned off by touch.
		if (instanceID== gameObject.GetInstanceID() && !_status && _isEnabled)
		{
			SwitchOn();
			Sound.PlayFX(FX.Button_3,1.0f,false);
		}
	}

	public bool overrideGlobals
	{
		set
		{
			_overrideGlobals = value;
		}
	}

	private void OnSwitchInternal(SwitchButton button)
	{
		if (button.GetInstanceID() != GetInstanceID() && !_overrideGlobals)
		{
			SwitchOff();
		}
	}
	
	public void SwitchOn()
	{
		_status = true;
		OnGraphic.GetComponent<Renderer>().enabled= true;
		OffGraphic.GetComponent<Renderer>().enabled= false;
		
		// Sibling switches are told before outside listeners hear through ON_SWITCHED.
		ON_SWITCHED_INTERNAL.Dispatch(this);
		ON_SWITCHED.Dispatch();
	}
	
	public void SwitchOff()
	{
		_status = false;
		OnGraphic.GetComponent<Renderer>().enabled= false;
		OffGraphic.GetComponent<Renderer>().enabled= true;
	}

	/// <summary>
	/// Enabling always resets the switch to off; disabling hides both graphics and blocks touches
	/// through both the collider and the _isEnabled check.
	/// </summary>
	public bool isEnabled
	{
		set
		{
			_isEnabled= value;
			if (value)
			{
				ButtonCollider.enabled =true;
				SwitchOff();
			}
			else
			{
				ButtonCollider.enabled =false;
				OnGraphic.GetComponent<Renderer>().enabled= false;
				OffGraphic.GetComponent<Renderer>().enabled= false;
			}
		}
	}
}
