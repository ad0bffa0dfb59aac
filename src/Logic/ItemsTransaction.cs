/*
 * Collects item stacks for a pending transaction. Stackable items are merged by ID, and each
 * non-stackable item gets a stack of its own. Add and Remove change the list in place, and
 * ItemsStacks exposes it read-only. After Dispose the list is null, so ItemsStacks returns null
 * and Add or Remove then meets a null list.
 */
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.VF.Items.Data;

namespace ElleLia.VF.Items.Logic 
{
    public class ItemsTransaction
    {
        public IReadOnlyList<ItemStack> ItemsStacks => _itemsStacks;

        private readonly ISceneContainer     _sceneContainer;
        private          List<ItemStack> _itemsStacks;

        public ItemsTransaction(ISceneContainer p_sceneContainer)
        {
            _sceneContainer = p_sceneContainer;
            _itemsStacks    = new List<ItemStack>();
        }

        public void Dispose()
        {
            _itemsStacks.Clear();
            _itemsStacks = null;
        }

        /// <summary>
        /// For example, adding a stackable potion with 2 and then with 3 leaves one stack of 5,
        /// while adding a non-stackable sword twice leaves two stacks of 1.
        /// </summary>
        public void Add(Item p_item, int p_amount = 1)
        {
            ItemStack itemStack = GetStack(p_item);

            if(itemStack == null)
            {
                _itemsStacks.Add(new ItemStack(_sceneContainer, p_item, p_amount));
                return;
            }

            itemStack.Amount += p_amount;
        }

        public void Remove(Item p_item, int p_amount = 1)
        {
            // A non-stackable item is found by its own stack, matched by ID and GUID.
            ItemStack itemStack = p_item.CanBeStacked ? GetStack(p_item) : _itemsStacks.Find(x => x.Item == p_item);

            if(itemStack == null)
            {
                return;
            }

            // A stack is removed once it reaches zero; removing more than it holds empties it, since
            // the stack ignores a negative amount.
            itemStack.Amount = System.Math.Max(0, itemStack.Amount - p_amount);

            if(itemStack.Amount <= 0)
            {
                _itemsStacks.Remove(itemStack);
            }
        }

        /// <summary>
        /// Returns null for a non-stackable item, so Add always opens a new stack for it; otherwise
        /// it returns the first stack whose item ID matches.
        /// </summary>
        private ItemStack GetStack(Item p_item)
        {
            if(!p_item.CanBeStacked)
            {
                return null;
            }

            foreach(ItemStack itemStack in _itemsStacks)
            {
                if(itemStack.Item.ID.Equals(p_item.ID))
                {
                    return itemStack;
                }
            }

            return null;
        }
    }
}
