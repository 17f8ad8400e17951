/*
 * Pairs a slot-to-attachment map with an item-class-to-colour map. It keeps the dictionaries it is
 * given by reference, so later changes to them show through.
 */
using System.Collections.Generic;

using UnityEngine;

	public class FlagbearerSkin
	{
		private Dictionary<string, string> _skin;
		private Dictionary<YakSkinItemClass, Color> _colors;
		
		public FlagbearerSkin(Dictionary<string, string> Skin, Dictionary<YakSkinItemClass, Color> Colors)
		{
			_skin = Skin;
			_colors = Colors;
		}
		
		public Dictionary<string, string> skin{get{return _skin;}}
		public Dictionary<YakSkinItemClass, Color> colors{get{return _colors;}}
	}
