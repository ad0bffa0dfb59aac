/*
 * Runtime item instance created from a scheme's ItemData and identified by a two-part ID plus a
 * GUID, with per-instance overrides for its localized name, description and icon. Its value comes
 * from a delegate the scheme assigns, scaled by OnGetValueModifiers subscribers. Saving and
 * loading run in two passes: pass 0 walks the class chain from Item down to the concrete type,
 * giving each level its own runtime register in that order, and pass 1 handles upgrades of
 * IUpgradeableItem items. Load pass 1 needs the item that pass 0 returned.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.Helpers;
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
	/// <summary>
	/// Base class for all items in game. Use it for other types of items or complicated scripts
	/// </summary>
	[Serializable]
	public abstract class Item
	{
		/// <summary>
		/// Slots in the first register for ID and GUID; OnSave writes them and LoadAndCreate reads
		/// them at the same indices.
		/// </summary>
		private const uint SAVE_ITEM_ID_INDEX = 0;
		private const uint SAVE_ITEM_GUID_INDEX = 1;

		private readonly IItemAddonInspector[] _addons;

		internal IItemAddonInspector[] Addons => _addons;
		public UlongID ID { get; }
		public Guid GUID { get; }

		public string Name => (_overwrittenName ?? _originName).GetLocalizedString();
		public ItemCategorySO ItemCategory { get; }
		public string Description => (_overwrittenDesc ?? _originDesc).GetLocalizedString();

		public bool CanBeStacked { get; }
		public float Weight { get; }
		internal int BaseValue { get; }
		public int Tier { get; }
		
		/// <summary>
		/// Can return overwritten icon
		/// </summary>
		public Sprite Icon => _overwrittenIcon ? _overwrittenIcon : _originIcon;
		public UnityEngine.Localization.LocalizedString LocalizedName => _overwrittenName ?? _originName;
		public UnityEngine.Localization.LocalizedString LocalizedDescription => _overwrittenDesc ?? _originDesc;
		public bool BoundToPlayer { get; }
		public bool Bounded { get; set; } = false;

		private Sprite _originIcon;
		private Sprite _overwrittenIcon;

		private UnityEngine.Localization.LocalizedString _originName;
		private UnityEngine.Localization.LocalizedString _overwrittenName;

		private UnityEngine.Localization.LocalizedString _originDesc;
		private UnityEngine.Localization.LocalizedString _overwrittenDesc;


		/// <summary>
		/// Assigned by ItemSchemeSO.CreateEntityInstance to the scheme's value calculation; while
		/// it is null, GetValue uses BaseValue.
		/// </summary>
		internal IntDelegate<Item> GetValueDelegate;
		public event FloatDelegate<Item> OnGetValueModifiers;

		/// <summary>
		/// The copy takes the source's effective icon, name and description, so overrides on the
		/// source become its originals. BoundToPlayer, Bounded, GetValueDelegate and event
		/// subscribers are not copied, so the copy's value is BaseValue until a delegate is
		/// assigned.
		/// </summary>
		protected Item(Item p_item)
		{
			ID = p_item.ID;
			GUID = p_item.GUID;
			ItemCategory = p_item.ItemCategory;
			_originIcon = p_item.Icon;
			_addons = p_item.Addons;
			// Truncates weight to two decimals: 2.349 becomes floor(234.9) = 234, then 2.34.
			Weight = Mathf.FloorToInt(p_item.Weight * 100f) / 100f;
			BaseValue = p_item.BaseValue;
			Tier = p_item.Tier;
			CanBeStacked = p_item.CanBeStacked;
			_originName = p_item.LocalizedName;
			_originDesc = p_item.LocalizedDescription;
		}

		protected Item(UlongID p_id, Guid p_guid, ItemData p_data)
		{
			ID = p_id;
			GUID = p_guid;
			ItemCategory = p_data.Category;
			_originIcon = p_data.Icon;
			_addons = p_data.Addons;
			Weight = Mathf.FloorToInt(p_data.Weight * 100f) / 100f;
			BaseValue = p_data.BaseValue;
			Tier = p_data.Tier;
			CanBeStacked = p_data.CanBeStacked;
			BoundToPlayer = p_data.BoundToPlayer;
			_originName = p_data.LocalizedName;
			_originDesc = p_data.LocalizedDescription;
		}
		
		/// <summary>
		/// Upgradeable items will return durability percent number
		/// </summary>
		/// <returns> 0-100 range value </returns>
		public virtual float GetDurabilityPercentage() => 100f;
		
		/// <summary>
		/// Equal when both are null, or when ID and GUID both match. If only one side is null, the
		/// lifted ID comparison is false and the GUID check is skipped.
		/// </summary>
		public static bool operator ==(Item a, Item b) =>
			ReferenceEquals(a, null) && ReferenceEquals(b, null) || a?.ID == b?.ID && a.GUID == b.GUID;

		public static bool operator !=(Item a, Item b) => !(a == b);
		
		public bool Equals(Item p_other) => p_other != null && p_other.ID == ID && p_other.GUID == GUID;
		
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Requires identical runtime types, which == does not check.
			return obj.GetType() == GetType() && Equals((Item)obj);
		}

		public override int GetHashCode()
		{
			var hashCode = new HashCode();
			hashCode.Add(ID);
			hashCode.Add(GUID);
			return hashCode.ToHashCode();
		}

		/// <summary>
		/// Returns final item value calculated by item category usage multipliers if they exists (example: axe deals more damage to trees)
		/// </summary>
		public int GetValue()
		{
			// Scheme calculation first, BaseValue when no scheme delegate is set; subscriber
			// modifiers are multiplied together and then scale it, defaulting to 1.
			var itemValue = GetValueDelegate?.Invoke(this) ?? BaseValue;
			var modifiers = OnGetValueModifiers?.InvokeAllMembers(this, MathDelegateOperation.Multiplication) ?? 1f;
			
			// Mathf.RoundToInt rounds halves to even: a base of 10 with a modifier product of 1.25
			// gives 12.5, which returns 12.
			return Mathf.RoundToInt(itemValue * modifiers);
		}

		public bool IsWater()
		{
			// True only when ID.Uint1 equals one of two fixed values.
			var id = ID.Uint1;
			
			if (id is not 393499u and not 393261u) return false;
			return true;
		}
		
		internal void SetNameOverride(UnityEngine.Localization.LocalizedString p_name) => _overwrittenName = p_name;
		internal void SetDescOverride(UnityEngine.Localization.LocalizedString p_desc) => _overwrittenDesc = p_desc;
		internal void SetIconOverride(Sprite p_icon) => _overwrittenIcon = p_icon;
		
		#region SAVE

		/// <summary>
		/// Pass 0 writes the type chain starting with this register, and pass 1 creates one runtime
		/// register per upgrade. Any other index does nothing.
		/// </summary>
		public void Save(ISaveRegisterController p_register, int p_index, RegisterDefinitionSO p_definition, ItemsDatabaseSO p_database)
		{
			if (p_index == 0)
			{
				var typesStack = GetTypesStack();
				SaveItemType(p_register, typesStack, p_database);
			}
			else if (p_index == 1)
			{
				if (this is IUpgradeableItem upgradeableItem)
				{
					SaveUpgrades(p_register, upgradeableItem, p_database);
				}
			}
		}

		/// <summary>
		/// Pops the shallowest remaining type and runs that class's own OnSave. If deeper types
		/// remain, it creates a runtime register from the definition mapped to the next type and
		/// defers the next step to that register's save callback. The shared stack is therefore
		/// consumed one level per register, from Item down to the concrete class.
		/// </summary>
		private void SaveItemType(ISaveRegisterController p_register, Stack<Type> p_types, ItemsDatabaseSO p_database)
		{
			var currentType = p_types.Pop();
			var saveAction = GetMethod<Action<ISaveRegisterController>>(nameof(OnSave), currentType);
			saveAction(p_register);

			if (p_types.Count > 0)
			{
				var nextType = p_types.Peek();
				var guid = p_register.CreateRuntimeRegister(p_database.ItemSaveRegisters.GetRegisterFromItem(nextType));
				p_register.SubscribeRuntimeRegisterSaveCallback(guid,
					register => SaveItemType(register, p_types, p_database));
			}
		}

		private void SaveUpgrades(ISaveRegisterController p_register, IUpgradeableItem p_upgradeableItem, ItemsDatabaseSO p_database)
		{
			foreach (var currentUpgrade in p_upgradeableItem.UpgradesController.GetUpgrades())
			{
				// A null entry ends the whole pass, so upgrades after it get no register.
				if (currentUpgrade == null) return;
				
				var registerDefinition = p_database.ItemSaveRegisters.GetRegisterFromUpgrade(currentUpgrade.GetType());
				var guid = p_register.CreateRuntimeRegister(registerDefinition);
				p_register.SubscribeRuntimeRegisterSaveCallback(guid, register => currentUpgrade.Save(register));
			}
		}

		/// <summary>
		/// Can return null if some error occured (example: item not matched with database)
		/// For second iteration item must be already created in scene container and based on type we may add handler for upgrades load
		/// </summary>
		public static Item LoadAndCreate(ILoadRegisterController p_register, int p_index,
			RegisterDefinitionSO p_definition, ISceneContainer p_container, ItemsDatabaseSO p_database, Item p_item = null)
		{
			// Pass 0 reads ID and GUID from the base register and looks up the scheme by the first
			// ID half without throwing. It then creates the instance with the second half as
			// params and the saved GUID.
			if (p_index == 0)
			{
				var idReference = p_register.GetValue<UlongID>(SAVE_ITEM_ID_INDEX, true);
				var guid = p_register.GetValue<Guid>(SAVE_ITEM_GUID_INDEX, true);
				
				var scheme = p_database.GetElementByID(idReference.GetUintID(), false);
				if (scheme == null)
				{
					Debug.LogError($"Failed to get scheme for item by id \"{idReference.ToHex()}\"");
					return null;
				}
				
				var item = scheme.CreateEntityInstance(p_container, idReference.Uint2, guid.ToString());
				
				// Runs the same Item-to-concrete chain as saving; Item's own OnLoad is empty
				// because ID and GUID were read above.
				var typesStack = item.GetTypesStack();
				item.LoadItemType(p_register, typesStack);

				return item;
			}

			if (p_index == 1)
			{
				// Pass 1 only attaches upgrades, so it needs the item that pass 0 created.
				if (p_item == null)
				{
					Debug.LogError($"On second iteration there you should pass and instance of item!!");
					return null;
				}

				if (p_item is IUpgradeableItem upgradeableItem)
				{
					// The callback turns each runtime register it receives into an upgrade on this
					// item.
					p_register.SubscribeRuntimeRegisterLoadCallback(register => p_item.LoadUpgrade(register, upgradeableItem, p_database));
				}
			}

			return p_item;
		}

		/// <summary>
		/// Mirror of SaveItemType: it pops a type, runs that class's OnLoad, and waits for the next
		/// runtime register before loading the next level. Registers must therefore arrive in the
		/// order they were saved.
		/// </summary>
		private void LoadItemType(ILoadRegisterController p_register, Stack<Type> p_types)
		{
			var currentType = p_types.Pop();
			var loadAction = GetMethod<Action<ILoadRegisterController>>(nameof(OnLoad), currentType);
			loadAction(p_register);

			if (p_types.Count > 0)
			{
				p_register.SubscribeRuntimeRegisterLoadCallback(register => LoadItemType(register, p_types));
			}
		}

		private void LoadUpgrade(ILoadRegisterController p_register, IUpgradeableItem p_upgradeableItem, ItemsDatabaseSO p_database)
		{
			// Maps the register's definition back to an upgrade type, which needs a parameterless
			// constructor for Activator.CreateInstance.
			var upgradeType = p_database.ItemSaveRegisters.GetUpgradeFromRegister(p_register.Definition);
			var upgrade = (ItemUpgrade)Activator.CreateInstance(upgradeType);
			upgrade.Load(p_register);
			p_upgradeableItem.UpgradesController.AddUpgrade(upgrade);
		}

		protected virtual void OnSave(ISaveRegisterController p_register)
		{
			p_register.SetValue(SAVE_ITEM_ID_INDEX, ID, true);
			p_register.SetValue(SAVE_ITEM_GUID_INDEX, GUID, true);
		}

		protected virtual void OnLoad(ILoadRegisterController p_register) {}

		/// <summary>
		/// Builds a delegate of type T bound to this and pointing at the method found on p_type.
		/// The raw function pointer calls that class's implementation directly rather than the
		/// most-derived override.
		/// </summary>
		private T GetMethod<T>(string p_name, Type p_type) =>
			(T)Activator.CreateInstance(typeof(T), this, p_type.GetMethod(p_name, BindingFlags.Instance | BindingFlags.NonPublic).MethodHandle.GetFunctionPointer());

		/// <summary>
		/// Pop order starts at Item: for a class two levels below Item, the order is Item, its
		/// direct subclass, then the runtime class. A direct subclass of Item yields two entries.
		/// </summary>
		private Stack<Type> GetTypesStack()
		{
			var currentType = GetType();
			var returnValue = new Stack<Type>();
			
			returnValue.Push(currentType);
			do
			{
				currentType = currentType.BaseType;
				returnValue.Push(currentType);
			}
			while (currentType != typeof(Item));

			return returnValue;
		}
		
		#endregion
	}
}
