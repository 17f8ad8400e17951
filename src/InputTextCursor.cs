/*
 * Toggles a cursor renderer's visibility each time the accumulated fixed-step time passes
 * BlinkTime.
 */
using UnityEngine;

public class InputTextCursor : MonoBehaviour {
	
	[SerializeField] private MeshRenderer CursorRenderer;
	[SerializeField] private float BlinkTime=.5f;
	
	private float _blinkCounter= 0;

	private void FixedUpdate()
	{
		_blinkCounter+= Time.fixedDeltaTime;
		if (_blinkCounter>BlinkTime)
		{
			_blinkCounter = 0;
			CursorRenderer.enabled = !CursorRenderer.enabled;
		}
	}
}
