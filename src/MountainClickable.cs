using UnityEngine;

/// <summary>
/// A mountain on the picker. A release on it selects it unless it is locked; selecting it
/// unselects the other mountains beside it.
/// </summary>
public class MountainClickable : Clickable
{
	public Signal ON_SELECTED = new Signal(typeof(MountainClickable));

	public Mountain Mountain;

	[SerializeField] private tk2dSprite PadlockSprite;
	[SerializeField] private tk2dSprite SelectedSprite;

	private bool _locked;
	private bool _isSelected;

	void Awake()
	{
		ON_RELEASE.Add(gameObject, "OnClicked");
	}

	public bool locked
	{
		get { return _locked; }
		set
		{
			_locked = value;
			PadlockSprite.GetComponent<Renderer>().enabled = value;
		}
	}

	public bool isSelected
	{
		get { return _isSelected; }
	}

	public void OnClicked()
	{
		if(_locked) return;

		foreach(MountainClickable m in transform.parent.GetComponentsInChildren<MountainClickable>())
		{
			m._isSelected = m == this;
			m.SelectedSprite.GetComponent<Renderer>().enabled = m._isSelected;
		}

		ON_SELECTED.Dispatch(this);
	}
}
