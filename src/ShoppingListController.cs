/*
 * Shows the market shopping list and its total cost using pooled ShoppingListItem rows. UpdateList
 * recycles every current row, then spawns one row per unowned item, stacked by ItemPadding. A
 * row's delete click comes back through OnItemDeleted and leaves through ON_ITEM_DELETED.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShoppingListController : MonoBehaviour 
{
	[SerializeField]
	private ShoppingListItem ListItemPrefab;

	[SerializeField]
	private tk2dTextMesh TotalCostText;

	[SerializeField]
	private tk2dSprite UnderlineSprite;

	[SerializeField]
	private GameObject ContentContainer;

	[SerializeField]
	private ScrollerController ScrollControl;

	[SerializeField]
	private tk2dUIScrollableArea ScrollArea;

	[SerializeField]
	private int ItemPadding = -50;

	[SerializeField]
	private int ItemsBeforeScroll = 5;

	private List<ShoppingListItem> _listItems = new List<ShoppingListItem>();

	public Signal ON_ITEM_DELETED = new Signal(typeof(YakSkinItem));

	Color R_COLOR = new Color(0.98f,0.61f,0.62f);

	void Start()
	{
		ObjectPool.CreatePool<ShoppingListItem>(ListItemPrefab);
	}

	void OnItemDeleted(YakSkinItem item){ON_ITEM_DELETED.Dispatch(item);}

	public void UpdateCost(int cost)
	{
		TotalCostText.text = cost.ToString();

		if(cost > PlayerModel.coins)
		{
			TotalCostText.color = R_COLOR;
		}
		else
		{
			TotalCostText.color = Color.white;
		}
	}

	public void UpdateList(List<YakSkinItem> list)
	{
		// Scrolling is enabled only when more than ItemsBeforeScroll items are listed.
		ScrollControl.IsEnabled = list.Count > ItemsBeforeScroll;

		// Listeners are cleared before recycling, so a pooled row reused later does not call this
		// handler twice.
		foreach(ShoppingListItem item in _listItems)
		{
			item.ON_DELETED.RemoveAll();
			item.Recycle();
		}
		_listItems.Clear();

		int count = 0;
		foreach(YakSkinItem item in list)
		{

			// Owned items get no row, so count advances only for shown rows and the rows stay
			// evenly spaced.
			if(!PlayerModel.OwnsItem(item))
			{

				ShoppingListItem s_item = ObjectPool.Spawn<ShoppingListItem>(ListItemPrefab);

				s_item.ID = item;

				// Rows go downward from the container. With ItemPadding -50, the third row (count
				// 2) sits 100 units below it.
				s_item.gameObject.transform.position = new Vector3(ContentContainer.transform.position.x,ContentContainer.transform.position.y + count*ItemPadding,ContentContainer.transform.position.z);
				s_item.gameObject.transform.parent = ContentContainer.transform;
				s_item.transform.name = "List Item " + count.ToString();

				s_item.ON_DELETED.AddOnce(gameObject,"OnItemDeleted");

				_listItems.Add(s_item);

				s_item.Init(MarketConstants.GetProductPrice(item),MarketConstants.GetProductLabel(item));
				

				count++;
			}
		}

		if(list.Count > 0)
		{
			ScrollControl.UpdateContent(50);
		}

		
	}
}
/// <summary>
/// A pooled row showing one listed item's price and label, which reports its item when delete is
/// clicked.
/// </summary>
public class ShoppingListItem : MonoBehaviour 
{
	private YakSkinItem _id;

	[SerializeField]
	private ClickButton deleteButton;

	[SerializeField]
	private tk2dTextMesh priceText;

	[SerializeField]
	private tk2dTextMesh labelText;

	public Signal ON_DELETED = new Signal(typeof(YakSkinItem));

	public void Init(int price, string label)
	{
		priceText.text = price.ToString();

		// Keeps only the text after the first underscore; with none, end is -1 and the full label
		// stays.
		int end = label.IndexOf("_");

		labelText.text = label.Remove(0,end + 1);

		// Clearing first stops a reused row from piling up duplicate delete handlers.
		deleteButton.ON_CLICK.RemoveAll();
		deleteButton.ON_CLICK.Add(gameObject,"OnDeleteClicked");
	}

	void OnDeleteClicked()
	{
		ON_DELETED.Dispatch(_id);
	}

	public YakSkinItem ID{get{return _id;}set{_id = value;}}
}
