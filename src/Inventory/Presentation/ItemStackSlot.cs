/*
 * Supplies the base slot's stack, icon and parameters parent from its own serialized fields.
 * SetStack stores a stack and puts its item's sprite on the icon.
 */
using ElleLia.VF.Items.Data;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Items.Inventory.Presentation
{
    /// <summary>
    /// A slot that shows one given item stack.
    /// </summary>
    public class ItemStackSlot : ItemSlot
    {
        [SerializeField] private Image _icon;
        [SerializeField] private GameObject _paramsParent;

        private ItemStack _itemStack;

        public override ItemStack ItemStack => _itemStack;
        protected override Image Icon => _icon;
        public override GameObject ParamsParent => _paramsParent;

        public void SetStack(ItemStack p_itemStack)
        {
            _itemStack = p_itemStack;
            // A null stack throws here, after _itemStack has already been set.
            _icon.sprite = p_itemStack.Item.Icon;
        }
    }
}
