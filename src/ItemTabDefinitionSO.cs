/*
 * An asset that describes an item tab: whether it shows all items, and which item categories it
 * covers.
 */
using System.Linq;
using ElleLia.VF.Items.Data;
using UnityEngine;

namespace ElleLia.VF.Items 
{
    
    [CreateAssetMenu(menuName = "UI/Gameplay/Items/Item Tab Definition ")]
    public class ItemTabDefinitionSO : ScriptableObject
    {
        [SerializeField] private bool _all = true;
        [SerializeField] private ItemTypeSO[] _types;
        [SerializeField] private ItemCategorySO[] _additionalCategories;

        public           bool      All   => _all;

        /// <summary>
        /// Built anew on each read: the additional categories first, then each type's categories,
        /// with duplicates kept.
        /// </summary>
        public ItemCategorySO[] Categories => _additionalCategories.Concat(_types.SelectMany(x => x.Categories)).ToArray();
    }
}
