/*
 * Wraps the Soomla store: the component initializes it with the Google Play product set and turns
 * its callbacks into static signals. PurchaseItem raises ON_PURCHASE_STARTED. Success,
 * cancellation and store error each raise ON_PURCHASE_ENDED, and success then also sends the item
 * id on ON_PURCHASE_SUCCESS_SIGNAL.
 */
using Soomla;
using Soomla.Store;
using UnityEngine;
using System.Collections.Generic;

public class IAPService : MonoBehaviour {
	
	public static GooglePlayProducts Products;
	
	/// <summary>
	/// Set from the store's state right after initialization, and set true again when the
	/// initialized event arrives.
	/// </summary>
	static public bool CanMakePayments = false;
	
	public static Signal ON_PURCHASE_SUCCESS_SIGNAL = new Signal(typeof(string));
	public static Signal ON_PURCHASE_STARTED 		= new Signal();
	public static Signal ON_PURCHASE_ENDED 			= new Signal();

	void Start () 
	{
		Products = new GooglePlayProducts();
		
		SoomlaStore.Initialize(Products); // Must call at the start.
		
		CanMakePayments = SoomlaStore.Initialized;
		
		Debug.Log("IAP Enabled ? " + CanMakePayments);
	}
	
	/// <summary>
	/// Unity calls OnEnable before Start, so these handlers are attached before Initialize runs and
	/// the initialized event is not missed.
	/// </summary>
	void OnEnable()
	{
		// Subscribe to events
		StoreEvents.OnMarketPurchase +=  PurchaseSuccessfulEvent;
		StoreEvents.OnMarketPurchaseCancelled += PurchaseCancelledEvent;
		StoreEvents.OnUnexpectedErrorInStore += PurchaseFailedEvent;
		StoreEvents.OnSoomlaStoreInitialized += OnStoreInitialized;
	}
	
	void OnDisable()
	{
		// Unsubscribe from events
		StoreEvents.OnMarketPurchase -= PurchaseSuccessfulEvent;
		StoreEvents.OnMarketPurchaseCancelled -= PurchaseCancelledEvent;
		StoreEvents.OnUnexpectedErrorInStore -= PurchaseFailedEvent;
		StoreEvents.OnSoomlaStoreInitialized -= OnStoreInitialized;
	}
	
	void OnStoreInitialized () 
	{
		CanMakePayments = true;
	}
	
	public void FetchProducts (string[] identifiers) 
	{
		
	}
	
	public static void PurchaseItem(string identifier) 
	{
		ON_PURCHASE_STARTED.Dispatch();
		StoreInventory.BuyItem(identifier);
	}
	
	public static bool OwnsItem (string identifier) 
	{
		// Only a positive balance counts as owned; a balance of zero or less returns false.
		int count = StoreInventory.GetItemBalance(identifier);
		
		if(count > 0) return true;
		
		return false;
	}
	
	private void PurchaseSuccessfulEvent(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
	{
		// ENDED is raised before the success signal, so a listener of both sees the purchase close
		// before it learns the item id.
		ON_PURCHASE_ENDED.Dispatch();
		
		ON_PURCHASE_SUCCESS_SIGNAL.Dispatch( pvi.ItemId );
	}	
	
	private void PurchaseFailedEvent(string error)
	{
		ON_PURCHASE_ENDED.Dispatch();
		Debug.Log("PurchaseFailedEvent: " + error );
	}
	
	private void PurchaseCancelledEvent(PurchasableVirtualItem pvi)
	{
		ON_PURCHASE_ENDED.Dispatch();
		Debug.Log("PurchaseCancelledEvent: " + pvi.ItemId );
	}
}
