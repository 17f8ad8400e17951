/*
 * One tile in the shop grid. Init fills its price and coin texts, picks the tile image from the
 * row id, and hides the coin icon for the no-ads product. Its buy button re-dispatches the stored
 * product identifier on a static signal shared by all tiles.
 */
using UnityEngine;

public class CoinItemView : MonoBehaviour {

	[SerializeField]
	private tk2dTextMesh PriceField;

	[SerializeField]
	private tk2dTextMesh CoinsField;

	[SerializeField]
	private tk2dSprite ItemImage;

	[SerializeField]
	private ClickButton BuyButton;

	[SerializeField]
	private tk2dSprite CoinIcon;

	private string _identifier;

	/// <summary>
	/// Static, so one subscriber hears every tile. The string argument is the store product
	/// identifier.
	/// </summary>
	public static Signal ON_CLICK = new Signal(typeof(string));

	void Awake () {
		BuyButton.ON_CLICK.Add(gameObject, "OnBuy");
	}

	void OnBuy () {
		ON_CLICK.Dispatch(_identifier);
	}

	public void Init (int id, string identifier, string label, string coins) {
		Debug.Log("label: " + label);
		PriceField.text = label;
		CoinsField.text = coins;
		_identifier = identifier;

		// The no-ads row grants no coins, so its coin icon is hidden.
		if( identifier == GooglePlayProducts.NO_ADS_PRODUCT_ID ) {
			CoinIcon.enabled = false;
		}

		// Sprite names follow the row id. For example, id 3 shows "bank_item3", and the no-ads row
		// shows "bank_item7".
		ItemImage.SetSprite("bank_item" + id);
	} 
}
