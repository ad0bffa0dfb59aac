/*
 * Item notification that shows a fixed text, the item icon and a "name xN" subtext, and absorbs
 * later notifications for the same item.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Notification.Logic;
using UnityEngine;

namespace ElleLia.VF.Items.Logic
{
	public class ItemsNotification : INotification
	{
		private readonly UintID _itemID;
		private readonly string _itemName;
		
		private int _itemsAmount;

		public bool UseLocalization => false;
		public string TextLocalizationKey => string.Empty;
		public string SubTextLocalizationKey => string.Empty;
		public string LocalizationTable => string.Empty;

		public string Text { get; }
		public Sprite Icon { get; }

		public string SubText => $"{_itemName} x{_itemsAmount}";
		public bool PreventStack => true;

		public event Action OnUpdate;

		public ItemsNotification(string p_text, ItemSchemeSO p_scheme, int p_amount)
		{
			Text = p_text;
			Icon = p_scheme.Data.Icon;
			_itemID = p_scheme.ElementID;
			_itemName = p_scheme.Data.Name;
			_itemsAmount = p_amount;
		}

		/// <summary>
		/// Built from an instance, it uses that instance's overridden icon and name if any, and the
		/// first ID half as the merge key.
		/// </summary>
		public ItemsNotification(string p_text, Item p_item, int p_amount)
		{
			Text = p_text;
			Icon = p_item.Icon;
			_itemID = p_item.ID.GetUintID();
			_itemName = p_item.Name;
			_itemsAmount = p_amount;
		}

		/// <summary>
		/// Merges only with another ItemsNotification of equal item ID: amounts of 3 and 2 become
		/// "x5", OnUpdate fires, and it returns true.
		/// </summary>
		public bool MergeWithOther(INotification p_notification)
		{
			if (p_notification is not ItemsNotification itemNotification) return false;
			if (this._itemID != itemNotification._itemID) return false;

			_itemsAmount += itemNotification._itemsAmount;
			OnUpdate?.Invoke();
			return true;
		}
	}
}
