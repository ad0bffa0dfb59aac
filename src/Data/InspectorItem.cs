/*
 * Serializable inspector element wrapping a single ItemReference.
 */
using System;
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
	[Serializable]
	public class InspectorItem
	{
		[SerializeField] public ItemReference ItemReference;
	}
}
