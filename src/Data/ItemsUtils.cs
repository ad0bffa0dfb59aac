/*
 * Helpers that sum amounts across item stacks and build new stat modifier references with freshly
 * made modifiers.
 */
using System.Collections.Generic;
using ElleLia.Core.Statistics.Data;
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
    public static class ItemsUtils
    {
        public static int GetAmountFromStacks(ItemStack[] p_itemStacks)
        {
            // A null array gives 0, as does an empty one; every element must be non-null.
            if (p_itemStacks == null)
                return 0;

            int amount = 0;
            
            foreach (ItemStack itemStack in p_itemStacks)
            {
                amount += itemStack.Amount;
            }

            return amount;
        }

        public static StatModifiersReference[] CopyStatModifiers(StatModifiersReference[] p_ref)
        {
            StatModifiersReference[] newOne = new StatModifiersReference[p_ref.Length];

            for (int i = 0; i < p_ref.Length; i++)
            {
                List<StatisticModifier> modifiers = new List<StatisticModifier>();
            
                for (int j = 0; j < p_ref[i].Modifiers.Length; j++)
                {
                    // Each modifier is rebuilt from its value and percentage flag, so the result
                    // holds new modifier objects, while the Stat is shared with the source.
                    modifiers.Add(new StatisticModifier(p_ref[i].Modifiers[j].Value, p_ref[i].Modifiers[j].IsPercentage));
                }

                newOne[i] = new StatModifiersReference {Stat = p_ref[i].Stat};
                newOne[i].AddModifiers(modifiers.ToArray());
            }

            return newOne;
        }
    }
}
