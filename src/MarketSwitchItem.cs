/*
 * Wraps a SwitchButton as one item-class tab. Each ON_SWITCHED from the button is re-dispatched as
 * ON_ITEM_SWITCHED carrying the serialized class, and SwitchOff passes straight through to the
 * button.
 */
using UnityEngine;

[RequireComponent(typeof(SwitchButton))]
public class MarketSwitchItem : MonoBehaviour 
{
	[SerializeField]
	private YakSkinItemClass id;

	private SwitchButton Button;

	public Signal ON_ITEM_SWITCHED = new Signal(typeof(YakSkinItemClass));

	void Awake()
	{
		Button = gameObject.GetComponent<SwitchButton>();
		Button.ON_SWITCHED.Add(gameObject,"OnSwitched");
	}

	void OnSwitched()
	{
		ON_ITEM_SWITCHED.Dispatch(id);
	}

	public void SwitchOff()
	{
		Button.SwitchOff();
	}

	public YakSkinItemClass ID{get{return id;}}
}
