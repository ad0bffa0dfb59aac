/*
 * Holds the base save container for items and three tables that pair runtime types with save
 * register definitions: items, upgrades and addon controllers. Each lookup passes straight to one
 * table. Items can only be resolved from type to register. Upgrades and addons can also be
 * resolved from a register back to their type.
 */
using ElleLia.Core.Save.Data;
using System;
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
	[Serializable]
	public class ItemSaveRegisters
	{
		[SerializeField]
		private SaveContainerDefinitionSO _itemSaveContainer;

		public SaveContainerDefinitionSO BaseItemContainer => _itemSaveContainer;

		/// <summary>
		/// Initialised inline, so a newly constructed instance holds empty tables rather than null
		/// ones.
		/// </summary>
		[Sirenix.Serialization.OdinSerialize] private TypesRegistersData<Item> _itemRegisters = new TypesRegistersData<Item>();
		[Sirenix.Serialization.OdinSerialize] private TypesRegistersData<ItemUpgrade> _upgradesRegisters = new TypesRegistersData<ItemUpgrade>();
		/// <summary>
		/// Keyed by the controller interface, so its entries are addon controller types.
		/// </summary>
		[Sirenix.Serialization.OdinSerialize] private TypesRegistersData<IItemStackAddonController> _addonRegisters = new TypesRegistersData<IItemStackAddonController>();

		public RegisterDefinitionSO GetRegisterFromItem(Type p_type) => _itemRegisters.GetRegisterByType(p_type);
		public RegisterDefinitionSO GetRegisterFromUpgrade(Type p_type) => _upgradesRegisters.GetRegisterByType(p_type);

		public Type GetUpgradeFromRegister(RegisterDefinitionSO p_register) => _upgradesRegisters.GetTypeByRegister(p_register);

		public RegisterDefinitionSO GetRegisterFromAddon(Type p_type) => _addonRegisters.GetRegisterByType(p_type);
		public Type GetAddonFromRegister(RegisterDefinitionSO p_register) => _addonRegisters.GetTypeByRegister(p_register);
	}
}
