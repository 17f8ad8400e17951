/*
 * A clickable on/off switch that flips its state on release and dispatches ON_SWITCHED with the
 * new state. While disabled, SwitchOn and SwitchOff do nothing, so a release arriving then
 * dispatches the unchanged state.
 */
using UnityEngine;

public class SwitchToggleButton : Clickable
{
	[SerializeField] private tk2dSprite OnGraphic;
	[SerializeField] private tk2dSprite OffGraphic;

	public Signal ON_SWITCHED = new Signal(typeof(bool));

	private bool _status = false;
	private BoxCollider2D ButtonCollider;

	private bool _isEnabled = true;

	private void Awake()
	{
		ON_RELEASE.Add(gameObject,"OnButtonRelease");
		ButtonCollider = GetComponent<BoxCollider2D>();
	}

	private void OnButtonRelease()
	{
		if(_status)
			SwitchOff();
		else
			SwitchOn();
		
		ON_SWITCHED.Dispatch(_status);
	}

	public void SwitchOn()
	{
		if (!_isEnabled)
			return;

		OnGraphic.GetComponent<Renderer>().enabled= true;
		OffGraphic.GetComponent<Renderer>().enabled= false;
		_status = true;
	}
	
	public void SwitchOff()
	{
		if (!_isEnabled)
			return;
		
		OnGraphic.GetComponent<Renderer>().enabled= false;
		OffGraphic.GetComponent<Renderer>().enabled= true;
		_status = false;
	}

	public bool isEnabled
	{
		set
		{
			// _isEnabled is set before SwitchOff so that the reset to off is not skipped by its
			// own guard.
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
