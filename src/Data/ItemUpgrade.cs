/*
 * Defines upgrades that can be activated and deactivated on an object and saved, along with a
 * controller that holds them under integer IDs it assigns itself. An upgrade's ID stays at -1
 * until it is added to a controller. AddUpgrade gives it the next free ID, and RemoveUpgrade sets
 * it back to -1. Lookups by type scan every held upgrade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Logic;
using JetBrains.Annotations;

namespace ElleLia.VF.Items.Data
{
    public abstract class ItemUpgrade
    {
        public int ID { get; internal set; } = -1;
        
        public abstract void Activate(IObjectContainer p_objectContainer);

        public abstract void Deactivate(IObjectContainer p_objectContainer);
        
        public abstract void Save(ISaveRegisterController p_register);

        public abstract void Load(ILoadRegisterController p_register);
    }

    public class ItemUpgradesController
    {
        private readonly Dictionary<int, ItemUpgrade> _upgradesMap;
        
        public ItemUpgradesController()
        {
            _upgradesMap = new Dictionary<int, ItemUpgrade>();
        }

        public bool AddUpgrade(ItemUpgrade p_upgrade)
        {
            // An upgrade whose ID is already used here is refused; any other upgrade, including
            // one carrying an ID from elsewhere, is given a fresh ID.
            if (p_upgrade.ID > -1 && _upgradesMap.ContainsKey(p_upgrade.ID))
                return false;

            // IDs follow the highest held one, so an ID freed by a removal is never given to a
            // second upgrade while the first still holds it.
            p_upgrade.ID = _upgradesMap.Count == 0 ? 0 : _upgradesMap.Keys.Max() + 1;
            
            _upgradesMap.Add(p_upgrade.ID, p_upgrade);
            return true;
        }

        public bool RemoveUpgrade(ItemUpgrade p_upgrade)
        {
            // Removal succeeds only when the upgrade's ID is held here. The upgrade's ID is then
            // reset to -1 so it can be added again.
            if (_upgradesMap.Remove(p_upgrade.ID))
            {
                p_upgrade.ID = -1;
                return true;
            }
            
            return false;
        }

        public bool HasUpgrade<TItemUpgrade>() where TItemUpgrade : ItemUpgrade
        {
            return this.GetUpgrade<TItemUpgrade>() != null;
        }
        
        public bool HasUpgrade(Type p_type)
        {
            if (!typeof(ItemUpgrade).IsAssignableFrom(p_type))
                return false;

            return GetUpgrade(p_type) != null;
        }
        
        public TItemUpgrade GetUpgrade<TItemUpgrade>() where TItemUpgrade : ItemUpgrade
        {
            // Returns the first match in dictionary order, and subclasses of TItemUpgrade count as
            // matches.
            foreach (KeyValuePair<int, ItemUpgrade> pair in _upgradesMap)
            {
                if (pair.Value is TItemUpgrade upgrade)
                    return upgrade;
            }

            return null;
        }

        public ItemUpgrade GetUpgrade(Type p_type)
        {
            foreach (KeyValuePair<int, ItemUpgrade> pair in _upgradesMap)
            {
                // Only an exact runtime type matches, so subclasses of p_type are not found.
                if (p_type == pair.Value.GetType())
                    return pair.Value;
            }

            return null;
        }
        
        public IReadOnlyList<ItemUpgrade> GetUpgrades()
        {
            // Returns a new list, so later additions to or removals from the controller do not
            // change it.
            return _upgradesMap.Values.ToList();
        }
    }
}
