/*
 * Lists the ways an item's durability can wear down: not at all, per use, or over time.
 */
namespace ElleLia.VF.Items.Data
{
	public enum DurabilityType
	{
		None, OnUsage, OverTime
	}
}
