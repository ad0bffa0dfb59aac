/*
 * Odin property group attribute for item fields; the parameterless form uses an empty group name.
 */
using System;
using Sirenix.OdinInspector;

namespace ElleLia.VF.Items.Data
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public class ItemBoxGroup : PropertyGroupAttribute
	{
		public ItemBoxGroup() : base("") {}

		public ItemBoxGroup(string p_groupName) : base(p_groupName) {}
	}
}
