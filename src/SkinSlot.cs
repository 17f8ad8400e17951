/*
 * Maps skin items to attachment names for one named Spine slot.
 */
using System.Collections.Generic;

	public class SkinSlot
	{
		private Dictionary<YakSkinItem, string> _attachments;
		private string _currentAttachment;
		private string _slotName;

		public SkinSlot (string SlotName)
		{
			_slotName = SlotName;
			_attachments = new Dictionary<YakSkinItem, string>();
		}

		public void AddAttachment(YakSkinItem item, string name)
		{
			_attachments[item] = name;
		}

		/// <summary>
		/// A stored text "null" comes back as a null reference. An item that was never added throws
		/// KeyNotFoundException.
		/// </summary>
		public string GetAttachment(YakSkinItem item)
		{
			if(_attachments[item] == "null")
			{
				return null;
			}
			return _attachments[item];
		}

		public string slotName{get{return _slotName;}}
	}
