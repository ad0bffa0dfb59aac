/*
 * Defines the usage rules shared by usable items. UsableData selects one usage type on the asset
 * and exposes durability, per-use cost, cooldown and the used-out item only when they belong to
 * that type, returning null otherwise. UsableItem starts its UsageValue from that data and raises
 * OnUsableValueChanged on every assignment. It allows a use while the value is positive, and saves
 * and loads that value.
 */
using System;
using AK.Wwise;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Save.Data;
using ElleLia.Core.Save.Logic;
using Sirenix.Serialization;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.Analytics;

namespace ElleLia.VF.Items.Data
{
    [Serializable]
    public abstract class UsableData : ItemData
    {
        public float? Durability
        {
            get
            {
                if (this._usageType != UsageType.Durability)
                    return null;
                
                return this._durability;
            }
        }
        
        public float? DurabilityTakenPerUse
        {
            get
            {
                if (this._usageType != UsageType.Durability)
                    return null;
                
                return this._durabilityTakenPerUse;
            }
        }
        
        public float? Cooldown
        {
            get
            {
                if (this._usageType != UsageType.Cooldown)
                    return null;
                
                return this._cooldown;
            }
        }

        /// <summary>
        /// Only items of the Durability type have a used-out item.
        /// </summary>
        public ItemSchemeSO UsedOutItem
        {
            get
            {
                if (this._usageType != UsageType.Durability)
                    return null;

                return _usedOutItem;
            }
        }
        
        public UsageType UsageType => this._usageType;

        [Space]
        [SerializeField] UsageType _usageType;
        [SerializeField] float _durability;
        [SerializeField] float _durabilityTakenPerUse;
        [SerializeField] float _cooldown;
        [SerializeField] ItemSchemeSO _usedOutItem;
    }

    public abstract class UsableItem : Item
    {
        public event Action OnUsableValueChanged;
        
        public float UsageValue
        {
            get => _usageValue;
            set
            {
                _usageValue = value;
                OnUsableValueChanged?.Invoke();
            }
        }

        public bool HasDurability => UsableData.UsageType == UsageType.Durability;
        
        /// <summary>
        /// The value is rounded to a whole percent: 37.4 left of a durability of 50 gives 74.8,
        /// which becomes 75. Items without durability report 0.
        /// </summary>
        public float UsableDurabilityPercentage => HasDurability ? Mathf.RoundToInt((UsageValue / UsableData.Durability.Value)*100f) : 0;

        public abstract UsableData UsableData { get; }

        float _originUsageValue;
        float _usageValue;

        protected UsableItem(UlongID p_id, Guid p_guid, UsableData p_data) : base(p_id, p_guid, p_data)
        {
            // Subtract and Infinity items start at 1, and any usage type not listed here throws.
            switch (p_data.UsageType)
            {
                case UsageType.Subtract:
                case UsageType.Infinity:
                    this.UsageValue = 1;
                    break;
                case UsageType.Durability:
                    if(p_data.Durability.HasValue)
                        this.UsageValue = p_data.Durability.Value;
                    break;
                case UsageType.Cooldown:
                    if(p_data.Cooldown.HasValue)
                        this.UsageValue = p_data.Cooldown.Value;
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The starting value is kept so that OnLoad can recognise an item that has not
            // changed.
            _originUsageValue = UsageValue;
        }

        public virtual bool Use(IObjectContainer p_user, bool p_ignoreChecking = false)
        {
            // The base check does not change UsageValue; it returns true when the value is
            // positive or when checking is skipped. Both sides of the | are evaluated.
            return this.UsageValue > 0 | p_ignoreChecking;
        }

        protected override void OnSave(ISaveRegisterController p_register)
        {
            p_register.SetValue(0u, UsageValue);
        }

        protected override void OnLoad(ILoadRegisterController p_register)
        {
            float originValue = UsageValue;
            
            UsageValue = p_register.GetValue<float>(0u);
            
            // A loaded 0 is replaced by the starting value when the item still held its non-zero
            // starting value before loading: a fresh item with durability 100 that reads 0 keeps
            // 100.
            if (UsageValue == 0 && originValue != 0f && originValue == _originUsageValue)
                UsageValue = _originUsageValue;
        }
    }
    
}
