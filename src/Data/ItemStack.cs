/*
 * Tracks an item together with an amount, a locked part of that amount, a state and its previous
 * value, and a set of add-on controllers keyed by their concrete type. Controllers are either
 * created from the item's add-on inspectors or copied from another stack, and they are told of
 * every change to the amount. Save writes the stack's fields, a runtime container for the item,
 * and one runtime register for each add-on that has a save definition. CreateAndLoad reverses this
 * through load callbacks and hands the stack out only once it has an item.
 */
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using ElleLia.Core.Statistics.Data;
using ElleLia.Core.Statistics.Logic;
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
	public class ItemStack
	{
		public const string SAVE_REGISTER_ID = "451e793c-5952-4aeb-a1de-0c97e9f911ef";

		#region Variable Attributes

		/// <summary>
		/// Keyed by each controller's runtime type, so TryGetAddon, HasAddon and GetAddon find only
		/// exact types, while GetAddonsOfType also matches subtypes and interfaces.
		/// </summary>
		readonly Dictionary<System.Type, IItemStackAddonController> _addons;
		int _amount;
		int _lockedAmount;
		ItemStackState _state;

		#endregion

		#region Variable Properties

		/// <summary>
		/// Get the item.
		/// </summary>
		public Item Item { get; private set; }
		
		public ItemStackState PreviousState { get; private set; }

		public ItemStackState State
		{
			get => _state;
			// Every set, even one that repeats the current value, moves the old value into
			// PreviousState.
			set
			{
				PreviousState = _state;
				_state = value;
			}
		}
		
		/// <summary>
		/// Gets the item amount of the stack.
		/// </summary>
		public int Amount
		{
			get
			{
				// For a non-stackable item, an amount above 1 is clamped down to 1 when it is
				// read.
				if (!Item.CanBeStacked && _amount > 1)
					_amount = 1;
				
				return _amount;
			}
			set
			{
				// Invalid values are ignored without error. Add-ons receive the old amount minus
				// the new one: going from 5 to 3 passes 2, and going from 3 to 5 passes -2.
				if (value < 0 || (!Item.CanBeStacked && value > 1)) return;

				foreach (IItemStackAddonController addon in _addons.Values)
				{
					addon.OnStackExtend(_amount - value);
				}

				_amount = value;
			}
		}

		public int GetTotalValue()
		{
			return Item.GetValue() * Amount;
		}

		public int LockedAmount
		{
			get
			{
				// The locked amount is clamped on read, so it never exceeds the current Amount,
				// even after Amount has shrunk.
				_lockedAmount = Mathf.Min(Amount, _lockedAmount);
				
				return _lockedAmount;
			}
			set
			{
				if (value < 0 || value > Amount)
					return;

				_lockedAmount = value;
			}
		}

		public int UnlockedAmount => Amount - LockedAmount;

		#endregion

		#region Constructors

		public ItemStack(ISceneContainer p_sceneContainer, Item p_item, int p_amount)
		{
			Item = p_item;
			_addons = new Dictionary<System.Type, IItemStackAddonController>();
			
			CreateAddonControllers(p_sceneContainer);
			
			// The amount is set after the controllers exist so they are told of it: a new stack of
			// 4 passes 0 - 4 = -4. A negative p_amount is ignored and leaves the stack at 0.
			Amount = p_amount;
		}

		public ItemStack(ItemStack p_itemStack)
		{
			Item = p_itemStack.Item;
			_addons = new Dictionary<System.Type, IItemStackAddonController>();
			
			// Each controller is copied and bound to this new stack, then keyed by the copy's own
			// type.
			foreach (IItemStackAddonController addon in p_itemStack.GetAddons())
			{
				IItemStackAddonController controller = addon.Copy(this);
				_addons[controller.GetType()] = controller;
			}
			
			Amount = p_itemStack.Amount;
		}
		
		ItemStack()
		{
			_addons = new Dictionary<System.Type, IItemStackAddonController>();
		}

		#endregion

		#region Methods

		void CreateAddonControllers(ISceneContainer p_sceneContainer)
		{
			// If two inspectors produce the same controller type, only the last one is kept.
			foreach (IItemAddonInspector addonInspector in Item.Addons)
			{
				IItemStackAddonController controller = addonInspector.CreateController(p_sceneContainer, this);
				_addons[controller.GetType()] = controller;
			}
		}

		/// <summary>
		/// Because the State setter records the old value, calling this twice in a row returns the
		/// stack to its starting state.
		/// </summary>
		public void SetPreviousState()
		{
			State = PreviousState;
		}
		
		public void OnDestroy()
		{
			foreach (IItemStackAddonController addon in _addons.Values)
			{
				addon.Destroy();
			}
		}

		public bool TryGetAddon<T>(out T p_addon) where T : IItemStackAddonController
		{
			if (_addons.TryGetValue(typeof(T), out IItemStackAddonController addon))
			{
				p_addon =  (T)addon;
				return true;
			}

			p_addon = default;
			return false;
		}

		public List<T> GetAddonsOfType<T>() where T : IItemStackAddonController
		{
			List<T> addons = new List<T>(_addons.Count);

			foreach (IItemStackAddonController addon in _addons.Values)
			{
				if (addon is T t)
					addons.Add(t);	
			}
			
			return addons;
		}
		
		public bool HasAddon<T>() where T : IItemStackAddonController
		{
			return _addons.ContainsKey(typeof(T));
		}

		public T GetAddon<T>() where T : IItemStackAddonController
		{
			// Throws KeyNotFoundException when no controller of exactly type T is held;
			// TryGetAddon is the form that does not throw.
			return (T)_addons[typeof(T)];
		}
		
		public IItemStackAddonController[] GetAddons()
		{
			return _addons.Values.ToArray();
		}
		
		public void Save(ISaveRegisterController p_register, ItemsDatabaseSO p_database)
		{			
			// The raw fields are written rather than the clamped properties. Slots 0 to 4 must
			// match the reads in CreateAndLoad.
			p_register.SetValue(0u, _amount);
			p_register.SetValue(1u, _lockedAmount);
			p_register.SetValue(2u, (int)_state);
			p_register.SetValue(3u, (int)PreviousState);
			
			// Runtime elements from an earlier save are cleared before the item container and the
			// add-on registers are recreated.
			p_register.RemoveAllRuntimeElements();
			p_register.CreateRuntimeContainer(p_database.ItemSaveRegisters.BaseItemContainer);
			p_register.SubscribeContainerSaveCallback((itemRegister, index, definition) =>
			{
				Item.Save(itemRegister, index, definition, p_database);
			});
			
			List<System.Guid> runtimeChildrenRegisterIds = new List<System.Guid>();
			
			foreach (IItemStackAddonController addon in _addons.Values)
			{
				var definition = p_database.ItemSaveRegisters.GetRegisterFromAddon(addon.GetType());
				
				// Add-ons with no register definition in the database are not saved, and their
				// state is not restored on load.
				if (definition == null)
					continue;
				
				var runtimeId = p_register.CreateRuntimeRegister(definition);
				runtimeChildrenRegisterIds.Add(runtimeId);
				p_register.SubscribeRuntimeRegisterSaveCallback(runtimeId, 
					(register) =>
					{
						addon.Save(register);
					});
			}
			
			// Slot 4 lists the runtime register IDs so that loading can subscribe to each add-on
			// register.
			p_register.SetValue(4u, runtimeChildrenRegisterIds.ToArray());
		}
		
		public static void CreateAndLoad(ILoadRegisterController p_register, ISceneContainer p_container,
			ItemsDatabaseSO p_database, System.Action<ItemStack> p_fullLoadedCallback)
		{
			// The private constructor leaves Item null and creates no add-on controllers; they are
			// created once the item is loaded, before the add-on registers are read.
			ItemStack newStack = new ItemStack();

			newStack._amount = p_register.GetValue<int>(0u);
			newStack._lockedAmount = p_register.GetValue<int>(1u);
			newStack._state = (ItemStackState)p_register.GetValue<int>(2u);
			newStack.PreviousState = (ItemStackState)p_register.GetValue<int>(3u);
			
			
			foreach (System.Guid runtimeRegisterId in p_register.GetValue<System.Guid[]>(4u))
			{
				p_register.SubscribeRuntimeRegisterLoadCallback(runtimeRegisterId, 
					(register) =>
					{
						newStack.LoadAddonSubRegister(register, p_database);
					});
			}
			
			p_register.SubscribeContainerLoadCallback((itemRegister, index, definition) =>
			{
				newStack.Item = Item.LoadAndCreate(itemRegister, index, definition, p_container, p_database, newStack.Item);
				// Controllers are created only at container index 0, and only if the item loaded,
				// so later entries of the container do not create them again.
				if (index == 0 && newStack.Item != null)
					newStack.CreateAddonControllers(p_container);
			});
			
			p_register.SubscribePostLoadedCallback(() =>
			{
				// If no item was loaded, the stack is never handed to the callback.
				if (newStack.Item != null)
					p_fullLoadedCallback?.Invoke(newStack);
			});
		}

		void LoadAddonSubRegister(ILoadRegisterController p_register, ItemsDatabaseSO p_database)
		{
			var addonType = p_database.ItemSaveRegisters.GetAddonFromRegister(p_register.Definition);
			
			// Registers whose definition maps to no add-on type, or to a type this stack does not
			// hold, are skipped.
			if (addonType != null && _addons.TryGetValue(addonType, out IItemStackAddonController addonController))
			{
				addonController.Load(p_register);
			}
		}
		#endregion
	}
}
