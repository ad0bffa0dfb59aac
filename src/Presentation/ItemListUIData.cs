/*
 * Inspector-set settings for an item list: drag options, scroll sensitivity, and Wwise sounds for
 * the tab and sort buttons.
 */
using AK.Wwise;
using ElleLia.Core.UI.Logic;
using System;
using UnityEngine;

namespace ElleLia.VF.Items.Presentation
{
	[Serializable]
	public struct ItemListUIData
	{
		public DragOptions DragOptions;
		[Range(0.5f, 5f)]
		public float ScrollSensitivity;

		public AK.Wwise.Event TabChangeButtonSFX;
		public AK.Wwise.Event SortButtonSFX;
	}
}
