/*
 * Drives two text inputs and a dismiss button for the on-screen keyboard; Inputs needs at least
 * two entries. Each name button focuses its input, unfocuses the other, tracks that input's
 * keyboard and shows the dismiss button. Dismissing unfocuses every input and closes the
 * keyboards, and FixedUpdate hides the dismiss button once the tracked keyboard is done or closed.
 */
using UnityEngine;

public class TextInputController : MonoBehaviour 
{
	[SerializeField] tk2dUITextInput[] Inputs;
	[SerializeField] ClickButton RiderNameButton;
	[SerializeField] ClickButton YakNameButton;
	[SerializeField] ClickButton DismissButton;
	

	private TouchScreenKeyboard _activeKeyboard;

	private void Awake()
	{
		RiderNameButton.ON_CLICK.Add(gameObject,"OnRiderNameButtonClick");
		YakNameButton.ON_CLICK.Add(gameObject,"OnYakNameButtonClick");
		DismissButton.ON_CLICK.Add(gameObject,"OnDismiss");
	}

	private void OnDismiss()
	{
		foreach(var input in Inputs)
		{
			input.SetFocus(false);
			if (input.keyboard != null)
			{
				input.keyboard.active= false;
				input.keyboard = null;
			}
			
		}
		
		// The tracked keyboard is closed and dropped only if it is not already done; a finished
		// keyboard stays referenced.
		if (_activeKeyboard != null && !_activeKeyboard.done)
		{
			_activeKeyboard.active = false;
			_activeKeyboard = null;
		}
		
		
		DismissButton.gameObject.SetActive(false);
	}

	private void OnRiderNameButtonClick()
	{
		Inputs[0].SetFocus(true);
		Inputs[1].SetFocus(false);
		_activeKeyboard = Inputs[0].keyboard;
		DismissButton.gameObject.SetActive(true);
	}

	private void OnYakNameButtonClick()
	{
		Inputs[1].SetFocus(true);
		Inputs[0].SetFocus(false);
		_activeKeyboard = Inputs[1].keyboard;
		DismissButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// _activeKeyboard is not updated here, so FixedUpdate goes by whichever keyboard was tracked
	/// before.
	/// </summary>
	private void OnEnable()
	{
		Inputs[0].SetFocus(true);
		DismissButton.gameObject.SetActive(true);
	}

	private void OnDisable()
	{
		Debug.Log("ON DISABLE!");
		foreach(var input in Inputs)
		{
			input.SetFocus(false);
		}
	}

	private void FixedUpdate()
	{
		// Nothing happens while no keyboard is tracked.
		if ((_activeKeyboard != null && _activeKeyboard.done) || (_activeKeyboard != null && _activeKeyboard.active == false))
		{
			if (DismissButton.gameObject.activeSelf)
			{
				DismissButton.gameObject.SetActive(false);
			}
		}
	}

}
