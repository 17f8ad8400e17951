using UnityEngine;

/// <summary>
/// ON_PRESS and ON_RELEASE when a touch starts and ends on this object (InputManager's object-touch
/// signals). Listens only while enabled, so subclasses keep Awake for themselves.
/// </summary>
public class Clickable : MonoBehaviour
{
	public Signal ON_PRESS = new Signal();
	public Signal ON_RELEASE = new Signal();

	private void OnEnable()
	{
		InputManager.ON_OBJECT_TOUCH_START.Add(gameObject, "OnObjectTouchStart");
		InputManager.ON_OBJECT_TOUCH_END.Add(gameObject, "OnObjectTouchEnd");
	}

	private void OnDisable()
	{
		InputManager.ON_OBJECT_TOUCH_START.Remove(gameObject, "OnObjectTouchStart");
		InputManager.ON_OBJECT_TOUCH_END.Remove(gameObject, "OnObjectTouchEnd");
	}

	private void OnObjectTouchStart(int instanceID)
	{
		if(instanceID == gameObject.GetInstanceID()) ON_PRESS.Dispatch();
	}

	private void OnObjectTouchEnd(int instanceID)
	{
		if(instanceID == gameObject.GetInstanceID()) ON_RELEASE.Dispatch();
	}
}
