/*
 * Defines item type assets, each with a display name and a list of categories, and a database
 * asset that stores them.
 */
using System;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.VF.Items.Data
{
    [CreateAssetMenu(menuName = "Databases/Items/Item Types Database")]
    public class ItemTypeDatabaseSO : DatabaseSO<ItemTypeSO>
    {
        [field: SerializeField] 
        public override ItemTypeSO[] Elements { get; set; }
    }
    
    [CreateAssetMenu(menuName = "Definitions/Items/Item Type")]
    public class ItemTypeSO : DatabaseElementSO
    {
        /// <summary>
        /// The name is derived from the asset name: whitespace is removed, "Item" and "OnEnable"
        /// are dropped and underscores become spaces, so "Light_WeaponItem" becomes "Light Weapon".
        /// </summary>
        public override string ElementName => TextUtility.RemoveWhitespaces(name).Replace("Item", "").Replace("OnEnable", "").Replace("_", " ");
        
        public ItemCategorySO[] Categories => _categories;
        
        [SerializeField] ItemCategorySO[] _categories;
    }
}
