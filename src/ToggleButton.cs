/*
 * A toggle driven by touch-end whose state sets an optional label text, which of the on and off
 * sprites is visible, and an ON_TOGGLED dispatch.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour
{
	[SerializeField] private tk2dTextMesh Label;
	[SerializeField] private string LabelOnText;
	[SerializeField] private string LabelOffText;
	[SerializeField] private tk2dSprite OnGraphic;
	[SerializeField] private tk2dSprite OffGraphic;
	
	private bool _status = false;
	
	public Signal ON_TOGGLED = new Signal(typeof(bool));
	
	private void Awake()
	{
		InputManager.ON_OBJECT_TOUCH_END.Add(gameObject,"OnObjectTouch");
	}
	
	private void OnObjectTouch(int instanceID)
	{
		if (instanceID== gameObject.GetInstanceID())
		{
			Toggle();
		}
	}
	
	public void SetStatus(bool status)
	{
		_status = status;
			
		// Label is optional; Unity's object truth test skips it when it is unassigned.
		if (Label)
		{
			if (status)
			{
				Label.text = LabelOnText;
			}
			else
			{
				Label.text = LabelOffText;
			}
		}
		
		OnGraphic.GetComponent<Renderer>().enabled= status;
		OffGraphic.GetComponent<Renderer>().enabled= !status;
		// The dispatch also happens when the state is set from code, so setting the initial state
		// notifies listeners too.
		ON_TOGGLED.Dispatch(status);
	}


	public void Toggle()
	{
		SetStatus(!_status);
	}
}
