using System;
using System.Linq;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Presentation;

namespace ElleLia.VF.Items.Inventory.Presentation
{
    /// <summary>
    /// Lists a given set of item stacks, with their total value as silver and their total weight.
    /// </summary>
    public class ItemStacksListUIController : ItemListUIController
    {
        private ItemStack[] _stacks = Array.Empty<ItemStack>();

        /// <summary>
        /// Replaces the listed stacks; the panel shows them the next time it opens.
        /// </summary>
        public void SetStacks(params ItemStack[] p_stacks)
        {
            foreach (ItemSlot slot in _slotsLookup.Values)
            {
                PutBackSlotToPool(slot);
            }
            _slotsLookup.Clear();
            _stacks = p_stacks;

            foreach (ItemStack stack in p_stacks)
            {
                var slot = (ItemStackSlot)GetSlotFromPool();
                slot.SetStack(stack);
                _slotsLookup[stack.Item.GUID] = slot;
            }
        }

        protected override string GetSilverText() => $"{_stacks.Sum(x => x.GetTotalValue())}";

        protected override string GetWeightText() => $"{_stacks.Sum(x => x.Item.Weight * x.Amount)}";
    }
}
