/*
 * Acts as a radio group for the item-class tabs. When any child tab reports a switch, every other
 * tab is switched off and ON_CLASS_SWITCHED carries the chosen class. On Start it turns on the
 * DefaultItem tab and dispatches that class as well.
 */
using UnityEngine;

public class MarketItemClassSwitchController : MonoBehaviour 
{
	public Signal ON_CLASS_SWITCHED = new Signal(typeof(YakSkinItemClass));

	[SerializeField]
	private YakSkinItemClass DefaultItem;

	[SerializeField]
	private MarketSwitchItem[] items;

	void Start()
	{
		// The serialized array is replaced by the child MarketSwitchItem components found at
		// Start.
		items = transform.GetComponentsInChildren<MarketSwitchItem>();

		foreach(MarketSwitchItem item in items)
		{
			item.ON_ITEM_SWITCHED.Add(gameObject,"OnSwitched");
		}

		SwitchToDefaultItem();

	}

	private void SwitchToDefaultItem()
	{
		foreach(MarketSwitchItem item in items)
		{

			if(item.ID == DefaultItem)
			{
				SwitchButton switcher = item.gameObject.GetComponent<SwitchButton>();
				switcher.SwitchOn();
			}
			
		}

		OnSwitched(DefaultItem);
	}

	private void OnSwitched(YakSkinItemClass iClass)
	{

		foreach(MarketSwitchItem item in items)
		{

			if(item.ID != iClass)
			{
				item.SwitchOff();
			}
		}

		ON_CLASS_SWITCHED.Dispatch(iClass);
	}
}
