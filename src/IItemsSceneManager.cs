/*
 * Scene-level logic manager that gives access to the items scene config and the item database.
 */
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.VF.Items.Data;

namespace ElleLia.VF.Items
{
	public interface IItemsSceneManager : ILogicManager<ISceneContainer>
	{
		ItemsSceneConfigSO Config { get; }
		ItemsDatabaseSO Database { get; }
	}
}
