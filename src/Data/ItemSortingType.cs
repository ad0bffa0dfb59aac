/*
 * Criteria for ordering item lists: name, amount, duration, weight or value.
 */
namespace ElleLia.VF.Items.Data
{
	public enum ItemSortingType
	{
		Name,
		Amount,
		Duration,
		Weight,
		Value
	}
}
