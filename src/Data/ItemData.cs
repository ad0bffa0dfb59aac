/*
 * Serialized authoring data for one item kind. Item's constructor reads it to fill a new
 * instance's icon, category, names, value, tier, stacking, weight, binding and addons.
 */
using System;
using System.Collections;
using ElleLia.Core.UI.Logic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Items.Data
{
    [Serializable]
    public abstract class ItemData
    {
        public Sprite Icon;
        public ItemCategorySO Category;

        [Space, SerializeField] private LocalizedString _name;
        [SerializeField] private LocalizedString _description;
        [SerializeField] private bool _boundToPlayer;

        /// <summary>
        /// Starting value that ItemSchemeSO.GetValue scales by its modifier factor.
        /// </summary>
        [SerializeField, Min(0)]
        public int BaseValue = 1;

        [SerializeField, Range(1, TierValueModifierSO.TIER_MAX)]
        public int Tier = 1;

        [Space] public bool CanBeStacked = true;
        /// <summary>
        /// Item truncates this weight to two decimals when it builds an instance.
        /// </summary>
        [Range(0, ItemsSceneConfigSO.MAX_ITEM_WEIGHT)] public float Weight;

        /// <summary>
        /// Defaults to an empty array, so Item receives a non-null array unless serialization
        /// writes null.
        /// </summary>
        [OdinSerialize] private IItemAddonInspector[] _addons = Array.Empty<IItemAddonInspector>();

        public LocalizedString LocalizedName => _name;
        public string Name => _name.GetLocalizedString();

        public IItemAddonInspector[] Addons => _addons;

        public LocalizedString LocalizedDescription => _description;
        public string Description => _description.GetLocalizedString();
        public bool BoundToPlayer => _boundToPlayer;

        private void OnAddonsChanged()
        {
        }

        private IEnumerable GetAddonsDropdown()
        {
            return null;
        }
    }
}
