/*
 * How using an item is paid for: by count, durability, cooldown, or not at all.
 */
namespace ElleLia.VF.Items.Data
{
	public enum UsageType
	{
		Subtract,
		Durability,
		Cooldown,
		Infinity,
	}
}
