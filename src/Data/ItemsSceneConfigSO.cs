using UnityEngine;

namespace ElleLia.VF.Items.Data
{
    /// <summary>
    /// In this config will be stored item categories data, that can be used everywhere where it is necessary.
    /// </summary>
    [CreateAssetMenu(menuName = "Configs/Items/Scene Config")]
    public class ItemsSceneConfigSO : ScriptableObject
    {
        /// <summary>
        /// Upper bound on item weight, matching the 0–100 inspector range on ItemData.Weight.
        /// </summary>
        public const byte MAX_ITEM_WEIGHT = 100;
        
        /// <summary>
        /// Category groups available to scene code, for example for grouping items by category.
        /// </summary>
        [SerializeField] private ItemCategoriesGroupSO[] _categoriesGroups;
        
        public ItemCategoriesGroupSO[] CategoriesGroups => _categoriesGroups;
    }
}
