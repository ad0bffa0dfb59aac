/*
 * Inspector list of item entries, turned into ItemReference values when read.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
	[Serializable]
	public class InspectorItems
	{
		[SerializeField] private InspectorItem[] _itemsArray;

		/// <summary>
		/// Null when the array is unassigned; each read allocates a new array.
		/// </summary>
		public ItemReference[] ItemsArray => _itemsArray?.Select(x => x.ItemReference).ToArray();
	}
}
