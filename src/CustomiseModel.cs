/*
 * Keeps two static maps of one skin item per item class: the saved skin and the equipped skin,
 * which is the saved skin with items laid over it. Init and AddToSavedState or AddItemToSavedState
 * fill the saved map. SyncEquiptState rebuilds the equipped map from the saved map and then
 * overlays a list of items. Init, SyncEquiptState and AddItemToSavedState dispatch
 * ON_CUSTOMISED_STATE_UPDATED with the live dictionary rather than a copy. Instance members read
 * the same static maps, so every instance sees the same state.
 */
using System.Collections.Generic;

using UnityEngine;

	public class CustomiseModel
	{
		private static CustomiseModel _instance;

		/// <summary>
		/// Only the first instance is stored in _instance; later instances are still created but
		/// share the static maps.
		/// </summary>
		public CustomiseModel ()
		{
			if(_instance == null)
			{
				_instance = this;
			}else{
				return;
			}
		}

        private static Dictionary<YakSkinItemClass, YakSkinItem> SavedState = new Dictionary<YakSkinItemClass, YakSkinItem>();
        private static Dictionary<YakSkinItemClass, YakSkinItem> EquiptState = new Dictionary<YakSkinItemClass, YakSkinItem>();

		public static CustomiseModel GetInstance()
		{
			if(_instance != null) return _instance;
	
			return new CustomiseModel();
		}

		public static Signal ON_CUSTOMISED_STATE_UPDATED = new Signal(typeof(Dictionary<YakSkinItemClass, YakSkinItem>));
		/// <summary>
		/// SavedState is not cleared first, so a class missing from the list keeps the item it
		/// already held. A later item of the same class in the list replaces an earlier one.
		/// </summary>
		public static void Init(List<YakSkinItem> skin)
		{
			Debug.Log ("INIT CUSTOMISE MODEL");
			foreach(YakSkinItem item in skin)
			{
				YakSkinItemClass iClass = MarketConstants.GetSkinItemClass(item);

				SavedState[iClass] = item;
			}

			EquiptState.Clear();
            foreach(YakSkinItemClass iClass in SavedState.Keys)
            {
                EquiptState[iClass] = SavedState[iClass];
            }
			ON_CUSTOMISED_STATE_UPDATED.Dispatch(EquiptState);
		}

        public bool IsItemEquipt(YakSkinItem item)
        {
            return EquiptState.ContainsValue(item);
        }

		/// <summary>
		/// Same write as AddItemToSavedState, but it dispatches no signal.
		/// </summary>
		public void AddToSavedState(YakSkinItem item)
		{
			SavedState[MarketConstants.GetSkinItemClass(item)] = item;
		}

		/// <summary>
		/// Throws KeyNotFoundException if no item has been saved for the class.
		/// </summary>
		public static YakSkinItem GetSkinnedItem(YakSkinItemClass iClass)
		{
			return SavedState[iClass];
		}

		public static List<YakSkinItem> GetSkin()
		{
			
			List<YakSkinItem> items = new List<YakSkinItem>();
            foreach(YakSkinItem item in SavedState.Values)
            {
                items.Add(item);
            }
			return items;
		}

		public static void AddItemToSavedState(YakSkinItem item)
		{
			SavedState[MarketConstants.GetSkinItemClass(item)] = item;
			// Dispatches the saved map, not the equipped one, so listeners receive SavedState
			// here.
			ON_CUSTOMISED_STATE_UPDATED.Dispatch(SavedState);
		}

        /// <summary>
        /// The reset must come before the overlay; otherwise items from an earlier sync would stay
        /// equipped. For example, a saved hat plus a listed hat leaves the listed hat equipped.
        /// </summary>
        public void SyncEquiptState(List<YakSkinItem> items)
        {
            EquiptState.Clear();
            foreach(YakSkinItemClass iClass in SavedState.Keys)
            {
                EquiptState[iClass] = SavedState[iClass];
            }
            
            AddShoppingListItems(items);
            ON_CUSTOMISED_STATE_UPDATED.Dispatch(EquiptState);
        }

        private void AddShoppingListItems(List<YakSkinItem> items)
        {
            foreach(YakSkinItem item in items)
            {
                YakSkinItemClass iClass = MarketConstants.GetSkinItemClass(item);
                EquiptState[iClass] = item;
            }
        }

        /// <summary>
        /// Counts the position of the equipped item in MarketConstants' list for the class. The
        /// result is 0 when the class has nothing equipped or the item is not in the list, which
        /// cannot be told apart from a match at the first position.
        /// </summary>
        public int GetItemIndex(YakSkinItemClass iClass)
        {
            if(EquiptState.ContainsKey(iClass))
            {
                YakSkinItem storedItem = EquiptState[iClass];
                int index = 0;
                List<YakSkinItem> classItems = MarketConstants.GetAllItemsInClass(iClass, 9999);
                foreach(YakSkinItem item in classItems)
                {
                    if(item != storedItem)
                    {
                        index++;
                    }else{
                        //This tells us where in the list this item is
                        return index;
                    }
                }
            }
            return 0;
        }

        public Dictionary<YakSkinItemClass, YakSkinItem> GetEquiptState{get{return EquiptState;}}
	}
