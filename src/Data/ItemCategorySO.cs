/*
 * Item category asset carrying a hidden type ID, an animation set, a localized name and an
 * optional icon.
 */
#region

using ElleLia.Core.Animator.Data;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.UI.Logic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Localization;

#endregion

namespace ElleLia.VF.Items.Data
{
	[CreateAssetMenu(menuName = "Definitions/Items/Item Category")]
	public class ItemCategorySO : SerializedScriptableObject
	{
		[SerializeField, HideInInspector] private UintID _typeId;
		[SerializeField] private AnimationSetSO _itemAnimationSet;

		[SerializeField] private LocalizedString _name;
		
        [SerializeField, Tooltip("This field is optional, since it is mostly used for interactions.")]
        private Sprite _icon;
        
		/// <summary>
		/// Derived from the asset name: "Axe_Category" loses "Category" to become "Axe_", the
		/// underscore becomes a space, and the trim leaves "Axe".
		/// </summary>
		public string Name => name.RemoveWhitespaces().Replace("Category", string.Empty).Replace("_", " ").Trim();
		public UintID TypeID => _typeId;
		public AnimationSetSO ItemAnimationSet => _itemAnimationSet;
		/// <summary>
		/// Falls back to the asset-derived Name when no localized entry is set.
		/// </summary>
		public string LocalizedName => _name.IsEmpty ? Name : _name.GetLocalizedString();
		public Sprite Icon => _icon;
	}
}
