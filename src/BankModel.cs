using System.Collections.Generic;

	/// <summary>
	/// The model for the bank store, holds all data for all items
	/// </summary>
	public class BankModel
	{
		/// <summary>
		/// The first instance made is kept; later constructions leave it in place.
		/// </summary>
		private static BankModel _instance;
	
		
		public BankModel ()
		{
			if(_instance != null) return;

			_instance = this;
			
		}

		/// <summary>
		/// Static and keyed by identifier, so adding a product with an existing identifier replaces
		/// the old entry.
		/// </summary>
		private static Dictionary<string, BankItem> _items =  new Dictionary<string, BankItem>();

		public static void ClearItems()
		{
			_items.Clear();
		}
		public static void AddProduct(BankItem bi)
		{
			_items[bi.identifier] = bi;
		}


		public static Dictionary<string,BankItem> items{get{return _items;}}
	}
