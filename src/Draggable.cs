using UnityEngine;

/// <summary>
/// ON_DRAG(true) when a touch that began on this object moves, ON_DRAG(false) when that touch ends.
/// </summary>
public class Draggable : MonoBehaviour
{
	public static Signal ON_DRAG = new Signal(typeof(bool));

	private bool _isTouched;
	private bool _isDragging;

	void Awake()
	{
		InputManager.ON_OBJECT_TOUCH_START.Add(gameObject, "OnObjectTouchStart");
		InputManager.ON_TOUCH_END.Add(gameObject, "OnTouchEnd");
	}

	void OnObjectTouchStart(int instanceID)
	{
		_isTouched = instanceID == gameObject.GetInstanceID();
	}

	void Update()
	{
		if(_isTouched && !_isDragging && Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
		{
			_isDragging = true;
			ON_DRAG.Dispatch(true);
		}
	}

	void OnTouchEnd()
	{
		_isTouched = false;
		if(_isDragging)
		{
			_isDragging = false;
			ON_DRAG.Dispatch(false);
		}
	}
}
