/*
 * Odin property group attribute that marks item fields for a named group, with an empty group name
 * by default.
 */
using System;
using Sirenix.OdinInspector;

namespace ElleLia.VF.Items.Data
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public class ItemFoldoutGroup : PropertyGroupAttribute
	{
		public ItemFoldoutGroup() : base("") {}

		public ItemFoldoutGroup(string p_groupName) : base(p_groupName) {}
	}
}
