using UnityEngine;

/// <summary>
/// ON_CLICK when a press and its release are both on the button. A disabled button is greyed and
/// ignores touches; one that is not clickable only ignores them.
/// </summary>
public class ClickButton : Clickable
{
	public Signal ON_CLICK = new Signal();

	private static Color DISABLED_COLOR = new Color(.45f, .45f, .45f);

	private bool _isEnabled = true;
	private bool _isClickable = true;
	private bool _isPressed;

	private void Awake()
	{
		ON_PRESS.Add(gameObject, "OnPress");
		ON_RELEASE.Add(gameObject, "OnRelease");
		// Any release elsewhere clears the press, so sliding off the button does not click it.
		InputManager.ON_TOUCH_END.Add(gameObject, "OnTouchEnd");
	}

	private void OnPress()
	{
		_isPressed = _isEnabled && _isClickable;
	}

	private void OnRelease()
	{
		if(_isPressed && _isEnabled && _isClickable)
		{
			_isPressed = false;
			ON_CLICK.Dispatch();
		}
	}

	private void OnTouchEnd()
	{
		_isPressed = false;
	}

	public bool isEnabled
	{
		get { return _isEnabled; }
		set
		{
			_isEnabled = value;
			tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
			if(sprite != null) sprite.color = value ? Color.white : DISABLED_COLOR;
		}
	}

	public bool isClickable
	{
		set { _isClickable = value; }
	}
}
