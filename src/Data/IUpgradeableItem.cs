/*
 * Marks an item that exposes a controller for its upgrades.
 */
namespace ElleLia.VF.Items.Data
{
	public interface IUpgradeableItem
	{
		ItemUpgradesController UpgradesController { get; }
	}
}
