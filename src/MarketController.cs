/*
 * Runs the cosmetics market: the player browses items by class, tries them on a Spine preview,
 * queues unowned items on a shopping list, and buys them with coins. Input arrives as signals from
 * the class switcher, the browse arrows, the shopping list and the buttons. MarketModel holds the
 * list, CustomiseModel holds the try-on state that its ON_CUSTOMISED_STATE_UPDATED redraws, and
 * PlayerModel holds owned items, the worn skin and coins. Results leave through the static
 * signals, to which ItemDetailController, for one, subscribes.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections.Generic;

public class MarketController : MonoBehaviour 
{

	public static Signal ON_ITEM_CLASS_SWITCHED = new Signal(typeof(YakSkinItemClass));
	public static Signal ON_ITEM_SWITCHED = new Signal(typeof(YakSkinItem));
	public static Signal ON_PRODUCT_PURCHASED = new Signal(typeof(Product));
	public static Signal ON_PRODUCT_EQUIPT = new Signal(typeof(YakSkinItem));
	public static Signal ON_SKIN_UPDATED = new Signal(typeof(List<YakSkinItem>));
	public static Signal ON_TRANSACTION_COMPLETE = new Signal(typeof(int));

	[SerializeField]
	private SpineSkinController SpineSkin;

	[SerializeField]
	private MarketItemClassSwitchController ItemClassSwitchController;

	[SerializeField]
	private MarketItemBrowseController ItemBrowseController;

	[SerializeField]
	private ShoppingListController ShoppingList;

	[SerializeField]
	private ItemDetailView ItemDetail;

	[SerializeField]
	private ClickButton WearButton;

	[SerializeField]
	private ClickButton ResetButton;

	[SerializeField]
	private tk2dSprite OwnedSprite;

	[SerializeField]
	private ClickButton BuyButton;

	[SerializeField]
	private ClickButton BackButton;

	[SerializeField]
	private ClickButton AdButton;

	[SerializeField]
	private GameObject AdWarning;

	[SerializeField]
	private GameObject BankModal;

	private YakSkinItemClass _currentClass;

	private YakSkinItem _currentItem;

	private List<YakSkinItem> _items;

	private int _itemIndex;

	private MarketModel _marketModel;

	private CustomiseModel _customiseModel;
	private PlayerProfileService _playerService;



	/// <summary>
	/// Snapshot of PlayerModel.skin taken in Init. OnBack compares against it so that only items
	/// newly worn during this visit are announced.
	/// </summary>
	private List<YakSkinItem> _previousSkin = new List<YakSkinItem>();

	void Start()
	{
		PlayerService.ON_PLAYER_UPDATED.Add(gameObject,"OnPlayerUpdatedAtServer");

		MarketModel.ON_SHOPPING_LIST_UPDATED.Add(gameObject,"OnShoppingListUpdated");

		// Created before Init, which reads its list total through OnShoppingListUpdated.
		_marketModel = new MarketModel();

		CustomiseModel.ON_CUSTOMISED_STATE_UPDATED.Add(gameObject,"OnEquiptStateUpdated");
		// Init is given the current skin before GetInstance is read, and this controller keeps the
		// returned instance.
		CustomiseModel.Init(PlayerModel.skin);
		_customiseModel = CustomiseModel.GetInstance();


		ItemClassSwitchController.ON_CLASS_SWITCHED.Add(gameObject,"OnItemClassSwitch");

		ItemBrowseController.ON_ITEM_BROWSE.Add(gameObject,"OnItemScroll");

		ShoppingList.ON_ITEM_DELETED.Add(gameObject,"OnListItemDeleteClicked");

		WearButton.ON_CLICK.Add(gameObject,"OnWearClicked");
		BuyButton.ON_CLICK.Add(gameObject,"OnBuyClicked");
		ResetButton.ON_CLICK.Add(gameObject,"OnResetClicked");
		BackButton.ON_CLICK.Add(gameObject,"OnBack");
		AdButton.ON_CLICK.Add(gameObject,"OnAdClicked");
		AdWarningController.ON_WARNING_CONFIRMED.Add(gameObject,"OnAdClicked");

		// Tints the skin, hair, fur and bone slots once from the PlayerModel colors; later item
		// changes only swap attachments.
		UpdateSpineColors();

		Init();

		// The ad button stays visible only if the rewarded zone is ready at Start; nothing here
		// shows it again later.
		if (!Advertisement.isReady("rewardedVideoZone"))
		{
			AdButton.gameObject.SetActive(false);
		}
	}

	void OnAdClicked()
	{
		// Until the pref reads 1, the warning panel opens instead. Its confirm signal calls back
		// into this same method.
		if(PlayerPrefs.GetInt("SeenAdWarning") != 1)
		{
			AdWarning.SetActive(true);
		}
		else
		{
			//show
			ShowOptions options = new ShowOptions();
			options.pause = false;
			// Coins are granted only when the video finishes; any other result gives nothing.
			options.resultCallback = result => {
				if (result == ShowResult.Finished) {
					PlayerModel.AddCoins(100);
				}
			};
			Advertisement.Show("rewardedVideoZone",options);
		}
		
	}



	/// <summary>
	/// Runs after a purchase. Each listed item is swapped onto the player and recorded in the saved
	/// try-on state, the player is saved, and the list is emptied.
	/// </summary>
	private void ResetMarket()
	{
		List<YakSkinItem> current_shopping_list = _marketModel.GetShoppingList();


		foreach(YakSkinItem item in current_shopping_list)
		{

			PlayerModel.SwapItem(item);
			_customiseModel.AddToSavedState(item);




		}
		PlayerService.SavePlayerData(PlayerModel.id,false);
		// The new MarketModel drops the old list. The handler is then called by hand with an empty
		// list to refresh the list, the cost and the buttons.
		_marketModel = new MarketModel();
		_customiseModel = CustomiseModel.GetInstance();
		OnShoppingListUpdated(new List<YakSkinItem>());
	}

	/// <summary>
	/// Snapshots the worn skin and starts with Buy disabled, then opens the head class so that
	/// _items and _currentItem are filled.
	/// </summary>
	private void Init()
	{
		foreach(YakSkinItem item in PlayerModel.skin)
		{
			_previousSkin.Add(item);
		}
		BuyButton.isEnabled = false;
		OnShoppingListUpdated(new List<YakSkinItem>());
		OnItemClassSwitch(YakSkinItemClass.PlayerHead);
	}

	/// <summary>
	/// Rebuilds the whole preview from every class in the try-on state, using colors fetched by the
	/// player's id.
	/// </summary>
	private void OnEquiptStateUpdated(Dictionary<YakSkinItemClass,YakSkinItem> state)
	{

		List<YakSkinItem> skin = new List<YakSkinItem>();

		foreach(YakSkinItem item in state.Values)
		{
			skin.Add(item);
		}

		SpineSkin.ApplySkin(skin,PlayerService.GetHairColor(PlayerModel.id),PlayerService.GetSkinColor(PlayerModel.id),PlayerService.GetFurColor(PlayerModel.id),PlayerService.GetBoneColor(PlayerModel.id),SpineSkinController.SkinType.Full);
	}

	/// <summary>
	/// Announces each worn item that is missing from the snapshot, then saves with the flag set to
	/// true, which differs from every other save in this class.
	/// </summary>
	private void OnBack()
	{
		foreach(YakSkinItem item in PlayerModel.skin)
		{
			if(!_previousSkin.Contains(item))
			{
				ON_PRODUCT_EQUIPT.Dispatch(item);
			}
			
		}

		PlayerService.SavePlayerData(PlayerModel.id,true);
	}

	/// <summary>
	/// Changes to the Stable scene whenever PlayerService.ON_PLAYER_UPDATED fires; the status is
	/// only logged.
	/// </summary>
	private void OnPlayerUpdatedAtServer(bool status)
	{
		Debug.Log("Update Successful?? "  + status);
		SceneManager.ChangeScene("Stable");
	}

	/// <summary>
	/// Walks the whole try-on state rather than only the list. Unowned entries each raise
	/// ON_PRODUCT_PURCHASED, and every entry becomes part of the skin passed with the list total to
	/// PlayerModel.UpdateSkin.
	/// </summary>
	private void OnBuyClicked()
	{
		Dictionary<YakSkinItemClass,YakSkinItem> equipt_state = _customiseModel.GetEquiptState;

		List<YakSkinItem> skin = new List<YakSkinItem>();



		foreach(YakSkinItem item in equipt_state.Values)
		{
			if(!PlayerModel.OwnsItem(item))
			{
				ON_PRODUCT_PURCHASED.Dispatch(MarketConstants.GetProduct(item));
			}
			skin.Add(item);
		}

		PlayerModel.UpdateSkin(skin,_marketModel.GetShoppingListTotal());
		PlayerService.SavePlayerData(PlayerModel.id,false);
		Sound.PlayFX(FX.CashRegister,1,false);

		ON_SKIN_UPDATED.Dispatch(PlayerModel.skin);
		// The total is read before ResetMarket replaces the model, so listeners receive the amount
		// just spent.
		ON_TRANSACTION_COMPLETE.Dispatch(_marketModel.GetShoppingListTotal());
		ResetMarket();
	}

	/// <summary>
	/// Unowned items go onto the shopping list. Owned ones are equipped, saved and dropped from the
	/// list at once. OnItemSwitch then refreshes the button, the detail text and the preview slot.
	/// </summary>
	private void OnWearClicked()
	{
		if(!PlayerModel.OwnsItem(_currentItem))
		{
			_marketModel.AddToShoppingList(_currentItem);
		}
		else
		{
			PlayerModel.SwapItem(_currentItem);
			_customiseModel.AddToSavedState(_currentItem);
			_marketModel.RemoveFromShoppingList(_currentItem);
			PlayerService.SavePlayerData(PlayerModel.id,false);
			Sound.PlayFX(FX.ChangeAppearance,1,false);
		}
		OnItemSwitch(_currentItem);
		ON_SKIN_UPDATED.Dispatch(PlayerModel.skin);


	}

	/// <summary>
	/// Runs on every list change and when called by hand. It syncs the try-on state to the list
	/// before redrawing the list, the cost and the buttons.
	/// </summary>
	private void OnShoppingListUpdated(List<YakSkinItem> list)
	{
		_customiseModel.SyncEquiptState(list);



		ShoppingList.UpdateList(list);
		ShoppingList.UpdateCost(_marketModel.GetShoppingListTotal());
		UpdateWearButtonState(_currentItem);
		// Buy needs a non-empty list whose total fits the player's coins. For example, 150 coins
		// against a total of 200 disables it.
		BuyButton.isEnabled = _marketModel.GetShoppingListTotal() <= PlayerModel.coins && _marketModel.GetShoppingList().Count > 0;
	}

	private void OnListItemDeleteClicked(YakSkinItem mi)
	{
		_marketModel.RemoveFromShoppingList(mi);
	}

	private void OnResetClicked()
	{
		_marketModel.ClearShoppingList();
	}

	private void OnItemScroll(int direction)
	{

		_itemIndex += direction;
		// The index wraps in both directions. With 4 items, index 3 plus 1 becomes 0, and index 0
		// minus 1 becomes 3.
		if(_itemIndex > _items.Count - 1)
		{
			_itemIndex = 0;
		}

		if(_itemIndex < 0)
		{
			_itemIndex = _items.Count - 1;
		}

		OnItemSwitch(_items[_itemIndex]);


	}

	/// <summary>
	/// The try-on state is synced with the shopping list before the class's start index is read
	/// from it.
	/// </summary>
	private void OnItemClassSwitch(YakSkinItemClass iClass)
	{
		_customiseModel.SyncEquiptState(_marketModel.GetShoppingList());
		_currentClass = iClass;
		ON_ITEM_CLASS_SWITCHED.Dispatch(iClass);
		_items = MarketConstants.GetAllItemsInClass(iClass,9999);

		_itemIndex =  _customiseModel.GetItemIndex(iClass);
		OnItemSwitch(_items[_itemIndex]);

		
	}

	/// <summary>
	/// The button state uses the new item before _currentItem changes. SetSpineSlotAttachment reads
	/// _currentItem, so the assignment must come before that call.
	/// </summary>
	private void OnItemSwitch(YakSkinItem item)
	{
		UpdateWearButtonState(item);

		_currentItem = item;

		ON_ITEM_SWITCHED.Dispatch(item);
		ItemDetail.UpdateText(MarketConstants.GetProductPrice(item),MarketConstants.GetProductLabel(item));

		SetSpineSlotAttachment(_currentClass,_currentItem);


	}

	/// <summary>
	/// Owned items show the equip sprite and stay clickable unless the customise model reports them
	/// equipped. Unowned items show the add sprite and stay clickable unless they are already
	/// listed.
	/// </summary>
	private void UpdateWearButtonState(YakSkinItem item)
	{
		tk2dSprite wear_sprite = WearButton.GetComponent<tk2dSprite>();
		if(PlayerModel.OwnsItem(item))
		{
			//Set OWNED
			OwnedSprite.GetComponent<Renderer>().enabled = true;
			wear_sprite.SetSprite("market_equip-btn");

			WearButton.isEnabled = !_customiseModel.IsItemEquipt(item);
		}
		else
		{
			wear_sprite.SetSprite("market_add-btn");
			OwnedSprite.GetComponent<Renderer>().enabled = false;
			WearButton.isEnabled = !_marketModel.GetShoppingList().Contains(item);
		}
	}

	/// <summary>
	/// Writes the item's attachment into each Spine slot the class uses, so only that class changes
	/// on the preview.
	/// </summary>
	private void SetSpineSlotAttachment(YakSkinItemClass itemClass, YakSkinItem item)
	{
		List<SkinSlot> slots = MarketConstants.GetClassSlots(itemClass);

		foreach(SkinSlot slot in slots)
		{
			SpineSkin.UpdateSlot(slot.slotName,slot.GetAttachment(_currentItem));
		}
		
		
	}

	/// <summary>
	/// Each color group tints the slots listed for its class with the matching PlayerModel color.
	/// </summary>
	private void UpdateSpineColors()
	{
		List<SkinSlot> skinSlots = MarketConstants.GetClassSlots(YakSkinItemClass.PlayerSkin);

		SpineSkin.RecolorSlots(skinSlots,PlayerModel.skinColor);

		List<SkinSlot> hairSlots = MarketConstants.GetClassSlots(YakSkinItemClass.PlayerHair);

		SpineSkin.RecolorSlots(hairSlots,PlayerModel.hairColor);

		List<SkinSlot> furSlots = MarketConstants.GetClassSlots(YakSkinItemClass.YakFur);

		SpineSkin.RecolorSlots(furSlots,PlayerModel.furColor);

		List<SkinSlot> boneSlots = MarketConstants.GetClassSlots(YakSkinItemClass.YakBones);

		SpineSkin.RecolorSlots(boneSlots,PlayerModel.boneColor);

		


	}



	public YakSkinItemClass CurrentItemClass{get{return _currentClass;}}
}
