/*
 * Builds the in-game shop and handles purchases through the store plugin and the game's IAP
 * service. On Start it reads the store's currency packs and goods, turns them into BankItem rows
 * in BankModel, and then asks CoinItemsController to draw them. A click on any item view reaches
 * OnItemClicked through CoinItemView's static signal and starts a purchase. OnPurchaseComplete
 * then either credits coins or stores the "noads" flag. The modal is opened and closed by moving
 * it, not by toggling it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;

public class BankController : MonoBehaviour {

	[SerializeField]
	private CoinItemsController _coinItems;

	[SerializeField]
	private ClickButton	BankButton;
	
	[SerializeField]
	private ClickButton BankCloseButton;
	
	[SerializeField]
	private GameObject	BankModal;

	[SerializeField]
	private tk2dTextMesh LoadingMessage;



	void Awake () {
		BankCloseButton.ON_CLICK.Add(gameObject, "OnBankClosed");
		BankButton.ON_CLICK.Add(gameObject, "OnBankClicked");
		// CoinItemView.ON_CLICK is static, so this one listener receives clicks from every pooled
		// item view.
		CoinItemView.ON_CLICK.Add(gameObject, "OnItemClicked");
		IAPService.ON_PURCHASE_SUCCESS_SIGNAL.Add(gameObject, "OnPurchaseComplete");
	}

	void Start () {
		LoadingMessage.gameObject.SetActive(false);

		//get stored items
		List<VirtualCurrencyPack> 	packs = StoreInfo.CurrencyPacks;
		List<VirtualGood>			goods = StoreInfo.Goods;

		//order them
		packs = packs.OrderBy(pack => pack.CurrencyAmount).ToList();


		//Add to model
		int id = 1;

		// The model is cleared first so that a reloaded scene does not add the same packs twice.
		BankModel.ClearItems();

		//add packs to bank
		foreach (PurchasableVirtualItem pack in packs) {
			
			// The cast throws InvalidCastException unless the pack is bought through the market,
			// so every currency pack must be market-purchasable.
			PurchaseWithMarket   purchaseType   = (PurchaseWithMarket)pack.PurchaseType;
			MarketItem          marketItem   	= purchaseType.MarketItem;

			BankModel.AddProduct(new BankItem(
				id, 
				marketItem.ProductId, 
				marketItem.MarketPriceAndCurrency, 
				((VirtualCurrencyPack)pack).CurrencyAmount
			));

			id++;
			Debug.Log("Market Price: " + marketItem.MarketPriceAndCurrency + " / " + marketItem.MarketCurrencyCode + " / " + marketItem.Price);
		}

		// A stored value of 1 under "noads" marks the no-ads product as already bought; any other
		// value, including the default 0, means not bought.
		bool noAds = (PlayerPrefs.GetInt("noads") == 1);

		//Recover Non-Consumable items purchases..
		if( IAPService.OwnsItem(GooglePlayProducts.NO_ADS_PRODUCT_ID) && !noAds ) {
			Debug.Log("Recovering Non-Consumables");
		
			PlayerPrefs.SetInt("noads", 1);
			noAds = true;
		}
			


		if(!noAds) {
			//add no ads
			foreach (VirtualGood good in goods ) {
				PurchaseWithMarket   purchaseType   = (PurchaseWithMarket)good.PurchaseType;
				MarketItem          marketItem   	= purchaseType.MarketItem;

				// Goods take the fixed id 7 and a coin count of -1. CoinItemsController reads -1
				// as the "No Ads" label, and CoinItemView uses id 7 for the sprite.
				BankModel.AddProduct(new BankItem(
					7,
					marketItem.ProductId, 
					marketItem.MarketPriceAndCurrency, 
					-1
				));
				Debug.Log("Add NO ADS! " + marketItem.ProductId);
			}
		}

		// This must run after the model is filled, because AddItems lays out whatever BankModel
		// holds at that moment.
		_coinItems.AddItems();
	}

	void OnPurchaseComplete (string identifier) {
		//add 'n coins for certain id's
		if(identifier != GooglePlayProducts.NO_ADS_PRODUCT_ID ) {
			// Every identifier except the no-ads product must be a key in
			// MarketConstants.GetCurrencies(). The dictionary indexer throws if it is not.
			PlayerModel.AddCoins(
				MarketConstants.GetCurrencies()[identifier].coins
			);
		} else {
			PlayerPrefs.SetInt("noads", 1);
			PlayerPrefs.Save();
		}
	}

	void OnItemClicked (string identifier) {
		IAPService.PurchaseItem(identifier);
	}

	void OnBankClosed () {
		// Closing moves the modal 100000 units up rather than deactivating it.
		BankModal.transform.position = new Vector3(0, 100000, 0);
	}

	void OnBankClicked () {
		// Opening puts the modal back at the origin, at z -5.
		BankModal.transform.position = new Vector3(0, 0, -5);
	}	
}

/// <summary>
/// Read-only row of the bank list. A coins value of -1 marks the no-ads item and not a coin pack.
/// </summary>
public class BankItem {

	private int _coins;
	private string _label;
	private string _identifer;
	private int _id;

	public BankItem (int Id, string Identifier, string Label, int Coins) {
		_id = Id;
		_identifer = Identifier;
		_label = Label;
		_coins = Coins;
	}

	public int id {
	    get {
	        return _id;
	    }
	}
	
	public int coins {
		get {
			return _coins;
		}
	}

	public string label {
		get {
			return _label;
		}
	}

	public string identifier {
		get {
			return _identifer;
		}
	}
}
