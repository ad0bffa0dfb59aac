/*
 * Categories for filtering item lists. All is value zero, so it is the default.
 */
namespace ElleLia.VF.Items.Data
{
	public enum ItemFilterType
	{
        All,
		Tools,
		Clothes,
		ResourcesAndMaterials,
		AlchemyAndMagic,
		Consumables,
		Notes,
		Miscellaneous
	}
}
