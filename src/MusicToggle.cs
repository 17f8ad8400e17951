/*
 * Binds a toggle button to Sound.MusicEnabled. The button starts in the stored state, and each
 * toggle plays a click and writes the new value.
 */
using UnityEngine;

[RequireComponent(typeof(ToggleButton))]
public class MusicToggle : MonoBehaviour
{
	private ToggleButton _button;

	private void Awake()
	{
		_button = gameObject.GetComponent<ToggleButton>();
		_button.ON_TOGGLED.Add(gameObject, "OnToggled");
		_button.SetStatus(Sound.MusicEnabled);
	}

	private void OnToggled(bool value)
	{
		Sound.PlayFX(FX.Button_3,1.0f,true);
		Sound.MusicEnabled = value;
	}
}
