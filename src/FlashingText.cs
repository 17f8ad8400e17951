/*
 * Blinks a text mesh by swapping its colour between its starting colour and
 * ColorPallette.INVISIBLE each time the interval passes on the fixed timestep.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dTextMesh))]
public class FlashingText : MonoBehaviour
{
	[SerializeField] private float FlickerInterval=.3f;
	
	private tk2dTextMesh TextField;
	private Color _originalColor;
	private float _counter =0;
	private bool _isEnabled= true;

	private void Awake()
	{
		TextField = GetComponent<tk2dTextMesh>();
		_originalColor = TextField.color;
	}

	private void FixedUpdate()
	{
		if (!_isEnabled)
			return;

		_counter+=Time.fixedDeltaTime;
		// The swap happens once the accumulated time first passes the interval; the counter then
		// restarts from zero, so any excess is dropped.
		if (_counter>FlickerInterval)
		{
			if (TextField.color ==_originalColor)
				TextField.color = ColorPallette.INVISIBLE;
			else
				TextField.color = _originalColor;

			_counter = 0;
		}
	}

	public bool isEnabled
	{
		set
		{
			// Disabling also hides the renderer and freezes the blink in whatever colour it last
			// had.
			GetComponent<Renderer>().enabled = _isEnabled= value;
		}
	}
}
