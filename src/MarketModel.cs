using System.Collections.Generic;

/// <summary>SHELL (issue 9).</summary>
public class MarketModel
{
	public static Signal ON_SHOPPING_LIST_UPDATED = new Signal(typeof(List<YakSkinItem>));
	public List<YakSkinItem> GetShoppingList() { return new List<YakSkinItem>(); }
	public int GetShoppingListTotal() { return 0; }
	public void AddToShoppingList(YakSkinItem item) { }
	public void RemoveFromShoppingList(YakSkinItem item) { }
	public void ClearShoppingList() { }
}
