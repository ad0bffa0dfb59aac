/*
 * Named factory that builds an addon controller for one item stack in a scene.
 */
using ElleLia.Core.Architecture.Data;

namespace ElleLia.VF.Items.Data
{
	public interface IItemAddonInspector
	{
		IItemStackAddonController CreateController(ISceneContainer p_sceneContainer, ItemStack p_stack);

		string Name { get; }

	}
}
