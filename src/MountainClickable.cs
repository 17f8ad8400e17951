using UnityEngine;

/// <summary>SHELL (issue 4).</summary>
public class MountainClickable : Clickable
{
	public Signal ON_SELECTED = new Signal(typeof(MountainClickable));
	public Mountain Mountain;
	public bool locked;
	public bool isSelected;
	public void OnClicked() { }
}
