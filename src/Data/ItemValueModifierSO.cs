/*
 * Base asset for value modifiers that give a multiplier for an item or a scheme and report whether
 * they are usable.
 */
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
    public abstract class ItemValueModifierSO : ScriptableObject
    {
        public abstract bool IsValid { get; }
        
        public abstract float GetModifier(Item p_item);

        public abstract float GetModifier(ItemSchemeSO p_scheme);
    }
}
