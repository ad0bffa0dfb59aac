using System;

namespace ElleLia.VF.Items.Data
{
	/// <summary>
	/// Inspector entry that pairs the perish stack controller with its data type; the generic base
	/// carries all behaviour.
	/// </summary>
	[Serializable]
	public class PerishItemAddon : ItemAddonInspector<PerishItemStackAddonController, PerishItemAddonData>
	{
	}
}
