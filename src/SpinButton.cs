/*
 * Dispatches ON_SPIN when a touch is pressed and released on this object. OnRelease spins only if
 * OnPress already saw this same object, and any release clears the flag. Input listeners follow
 * the component's enable and disable.
 */
using UnityEngine;

public class SpinButton : MonoBehaviour {
	
	bool _isTouching = false;
	
	public Signal ON_SPIN = new Signal();
	
	
	// Use this for initialization
	void OnEnable() {
		AddInputListeners();
	}
	
	void OnDisable() {
		RemoveInputListeners();
	}
	
	#region EVENTS
	void AddInputListeners(){
		InputManager.ON_OBJECT_TOUCH_START.Add(gameObject, "OnPress");
		InputManager.ON_OBJECT_TOUCH_END.Add(gameObject, "OnRelease");
		InputManager.ON_TOUCH_END.Add(gameObject, "OnTouchEnd");
	}
	
	void RemoveInputListeners() {
		InputManager.ON_OBJECT_TOUCH_START.Remove(gameObject, "OnPress");
		InputManager.ON_OBJECT_TOUCH_END.Remove(gameObject, "OnRelease");
		InputManager.ON_TOUCH_END.Remove(gameObject, "OnTouchEnd");
	}
	#endregion
	
	
	void OnTouchEnd(){
		_isTouching = false;
	}
	
	void OnRelease(int instanceID){
		// _isTouching also requires that the press started on this object.
		if (instanceID == gameObject.GetInstanceID() && _isTouching) {
			Debug.Log("ON SPIN!");
			ON_SPIN.Dispatch();
		}
		
		_isTouching = false;
	}
	
	void OnPress(int instanceID){
		if (instanceID == gameObject.GetInstanceID()) {
			_isTouching = true;
			
		}
	}
}
