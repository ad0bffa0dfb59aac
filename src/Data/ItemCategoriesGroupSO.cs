/*
 * Asset that bundles item categories under a localized name and an icon.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace ElleLia.VF.Items.Data
{
    [CreateAssetMenu(menuName = "Definitions/Items/Item Categories Group", fileName = "Item_Categories_Group")]
    public class ItemCategoriesGroupSO : ScriptableObject
    {
        [SerializeField] private LocalizedString _name;
        [SerializeField] private Sprite _icon;
        [SerializeField] private ItemCategorySO[] _categories;

        public string Name => _name.GetLocalizedString();
        public Sprite Icon => _icon;
        public ItemCategorySO[] Categories => _categories;
        
        /// <summary>
        /// Linear search over _categories. It returns true on the first match and false when
        /// nothing matches or the array is empty; a null array throws.
        /// </summary>
        public bool CheckCategory(ItemCategorySO p_category)
        {
            foreach (var currentCategory in _categories)
            {
                if (currentCategory == p_category) return true;
            }

            return false;
        }
    }
}
