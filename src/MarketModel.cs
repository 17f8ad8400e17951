using System.Collections.Generic;

/// <summary>
/// The market's shopping list of unowned items, one a class, and its total in coins.
/// </summary>
public class MarketModel
{
	public static Signal ON_SHOPPING_LIST_UPDATED = new Signal(typeof(List<YakSkinItem>));

	private List<YakSkinItem> _shoppingList = new List<YakSkinItem>();

	public List<YakSkinItem> GetShoppingList()
	{
		return _shoppingList;
	}

	public int GetShoppingListTotal()
	{
		int total = 0;
		foreach(YakSkinItem item in _shoppingList)
		{
			total += MarketConstants.GetProductPrice(item);
		}
		return total;
	}

	/// <summary>
	/// Replaces a listed item of the same class: only the item worn in a class is bought.
	/// </summary>
	public void AddToShoppingList(YakSkinItem item)
	{
		_shoppingList.RemoveAll(i => MarketConstants.GetSkinItemClass(i) == MarketConstants.GetSkinItemClass(item));
		_shoppingList.Add(item);
		ON_SHOPPING_LIST_UPDATED.Dispatch(_shoppingList);
	}

	public void RemoveFromShoppingList(YakSkinItem item)
	{
		_shoppingList.Remove(item);
		ON_SHOPPING_LIST_UPDATED.Dispatch(_shoppingList);
	}

	public void ClearShoppingList()
	{
		_shoppingList.Clear();
		ON_SHOPPING_LIST_UPDATED.Dispatch(_shoppingList);
	}
}
