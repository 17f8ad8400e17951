/*
 * Shows an item's price and its label with everything up to the first underscore removed.
 */
using UnityEngine;

public class ItemDetailView : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh LabelText;

	[SerializeField]
	private tk2dTextMesh PriceText;

	public void UpdateText(int price, string label)
	{
		// With no underscore, end is -1, so Remove(0,0) keeps the whole label.
		int end = label.IndexOf("_");

		LabelText.text = label.Remove(0,end + 1);
		
		PriceText.text = price.ToString();
	}
}
