	/// <summary>
	/// Holds a skin item with its item class, a display label and an integer price, all set once by
	/// the constructor and exposed read-only.
	/// </summary>
	public class Product
	{
		private YakSkinItem _item;
        private YakSkinItemClass _class;
		private int _price;
		private string _label;

		public Product(YakSkinItemClass iClass, YakSkinItem item, string label, int price)
		{
            _item = item;
            _class = iClass;
			_price = price;
			_label = label;
		}

        public YakSkinItem item { get { return _item; } }
        public YakSkinItemClass iClass { get { return _class; } }
		public int price { get { return _price; } }
		public string label { get { return _label; } }
	}
