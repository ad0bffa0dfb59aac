/*
 * Reference to an item scheme with either a fixed amount or a random range, an optional custom
 * GUID, and included and excluded category sets. Callers read an amount or a display string from
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ElleLia.Utility;
using Sirenix.Serialization;
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
    [Serializable]
    public class ItemReference
    {
        [SerializeField, Min(1)] private int _amount = 1;
        [SerializeField] public Vector2Int AmountRange = Vector2Int.one;
        [SerializeField] private ItemSchemeSO _scheme;
        [SerializeField] private bool _randomRange;
        [SerializeField] private string _customGuid = String.Empty;
        [OdinSerialize] private HashSet<ItemCategorySO> _excludedCategories = new(20);
        [OdinSerialize] private HashSet<ItemCategorySO> _includedCategories = new(20);
        
        private bool _hideAmount;

        public ItemSchemeSO ItemScheme => _scheme;
        public bool RandomRange => _randomRange;

        /// <summary>
        /// While HideAmount is false, exactly one of these is true, chosen by _randomRange; while
        /// it is true, neither is.
        /// </summary>
        private bool ShowAmount => !HideAmount && !_randomRange;
        private bool ShowRange => !HideAmount && _randomRange;

        public string CustomGuid => _customGuid;
        
        public bool HideAmount
        {
            get => _hideAmount;
            set
            {
                // Showing the amount again also turns random range mode off, so the fixed amount
                // applies.
                _hideAmount = value;
                if (!value) _randomRange = false;
            }
        }

        public int GetAmount()
        {
            // Random mode: a range of (0, 3) that rolls 0 still gives 1.
            if (!_randomRange) return _amount;
            //Ensures that min random value will be 1.
            return Mathf.Max(1, AmountRange.GetWithinRange());
        }

        /// <summary>
        /// Fixed mode prints _amount times the multiplier. Random mode prints both scaled bounds,
        /// so (2, 5) with a multiplier of 3 gives "6-15", while equal bounds of (4, 4) give just
        /// "12".
        /// </summary>
        public string GetAmountStringWithRange(int p_amountMultiplier = 1)
        {
            if (!_randomRange) return $"{_amount * p_amountMultiplier}";

            if (AmountRange.x == AmountRange.y)
                return $"{AmountRange.x * p_amountMultiplier}";
            return $"{AmountRange.x * p_amountMultiplier}-{AmountRange.y * p_amountMultiplier}";
        }

        private void CreateGuid()
        {
        }

        private void ResetGuid()
        {
        }
        
        private string Editor_FoldoutName => "";

        private IEnumerable GetItemsDropdown()
        {
            return null;
        }
        
        private IEnumerable GetCategoriesDropdown()
        {
            return null;
        }
    }
}
