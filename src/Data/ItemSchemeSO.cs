/*
 * Scheme asset that creates Item instances. A subclass supplies ItemData and the concrete item,
 * and this base sets the ID, GUID and value delegate. GetValue later combines the Modifiers into
 * one factor on BaseValue, and IsMatch backs search filtering.
 */
using System;
using ElleLia.Core.Architecture.Data;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
    /// <summary>
    /// This scriptable object stores data that helps us create item instance, it is always readonly and items in scene
    /// are instantiated on top of it.
    /// </summary>
    public abstract class ItemSchemeSO : DatabaseElementSO, ISearchFilterable
    {    
        [SerializeField] public ValueCalculationType CalculationType;
        [SerializeField] public ItemValueModifierSO[] Modifiers = Array.Empty<ItemValueModifierSO>();

        public abstract ItemData Data { get; }

        /// <summary>
        /// "Sword_Scheme" becomes "Sword " after the replacements and "Sword" after the trim.
        /// </summary>
        public override string ElementName => name.Replace("_", " ")
            .Replace("Scheme", string.Empty)
            .Replace("Definition", string.Empty)
            .TrimEnd();

        public Item CreateEntityInstance(ISceneContainer p_sceneContainer, uint p_params, string p_guid = "", bool p_throwError = true)
        {
            // An empty GUID string makes a new GUID; a non-empty one must parse, or the Guid
            // constructor throws.
            var guid = !string.IsNullOrEmpty(p_guid) ? new Guid(p_guid) : Guid.NewGuid();
            // The scheme's ElementID forms the first ID half and p_params the second.
            var createdItem = CreateItem(new UlongID(ElementID.Value, p_params), guid);
            createdItem.GetValueDelegate = GetValue;
            
            if (createdItem.ItemCategory == null)
                throw new NullReferenceException($"Item category is null for item {createdItem.Name}");

            return createdItem;
        }

        public virtual bool IsMatch(string p_searchString)
        {
            // Checks the subclass hook first, then case-insensitive substring matches on the
            // decimal ID, hex ID, display name and asset name. A null search string throws on
            // ToLower.
            var lowerCaseSearchString = p_searchString.ToLower();

            if (IsSearchStringMatching(p_searchString, lowerCaseSearchString)) return true;

            if (ElementID.Value.ToString().ToLower().Contains(lowerCaseSearchString)) return true;
            if (ElementID.ToHex().ToLower().Contains(lowerCaseSearchString)) return true;
            if (ElementName.ToLower().Contains(lowerCaseSearchString)) return true;
            if (name.ToLower().Contains(lowerCaseSearchString)) return true;

            return false;
        }

        public bool IsWaterScheme()
        {
            var id = ElementID.Value;
            
            if (id is not 393499u and not 393261u) return false;
            return true;
        }

        protected virtual bool IsSearchStringMatching(string p_searchString, string p_lowerString) => false;
        protected abstract Item CreateItem(UlongID p_id, Guid p_guid);

        private int GetValue(Item p_item)
        {
            if (p_item == null) throw new NullReferenceException("Item is null!");
            
            // Null or empty Modifiers return BaseValue unscaled.
            if (Modifiers is not { Length: > 0 }) return p_item.BaseValue;
            
            // Sum adds each modifier's excess over 1, while Multiply chains products. Modifiers of
            // 1.2 and 1.5 give 1.7 or 1.8, so a BaseValue of 10 becomes 17 or 18; a type matching
            // neither case leaves the factor at 1.
            var value = 1f;
            for (var i = 0; i < Modifiers.Length; i++)
            {
                switch (CalculationType)
                {
                    case ValueCalculationType.Sum:
                        value += Modifiers[i].GetModifier(p_item) - 1;
                        break;
                    case ValueCalculationType.Multiply:
                        value *= Modifiers[i].GetModifier(p_item);
                        break;
                }
            }

            return Mathf.RoundToInt(p_item.BaseValue * value);
        }
    }
}
