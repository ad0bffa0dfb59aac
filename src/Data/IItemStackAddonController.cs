/*
 * Describes per-stack addon logic. The controller is initialised with its stack and data, and it
 * can be copied onto another stack. It is told when its stack extends or merges, is saved and
 * loaded through register controllers, and is destroyed.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;

namespace ElleLia.VF.Items.Data
{
	public interface IItemStackAddonController
	{
		void Init(ISceneContainer p_sceneContainer, ItemStack p_stack, BaseItemAddonData p_data);

		void Destroy();

		IItemStackAddonController Copy(ItemStack p_stack);

		void OnStackExtend(int p_amount);

		void OnStackMerge(ItemStack p_other);

		void Save(ISaveRegisterController p_register);

		void Load(ILoadRegisterController p_register);
	}
}
