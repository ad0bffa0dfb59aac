/*
 * A clickable tab that filters items. Initialize gives the tab an index and hooks up its button,
 * and each click raises OnClick with that index. ItemSlot.UpdateVisibility reads the tab's All
 * flag and Categories to decide which slots to show.
 */
using ElleLia.VF.Items.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace ElleLia.VF.Items.Presentation 
{
    [RequireComponent(typeof(Button))]
    public class ItemTab : MonoBehaviour
    {
        public event Action<int, bool, bool> OnClick;

        [SerializeField] private bool       _all;
        [SerializeField] private ItemTypeSO[] _types;
        [SerializeField] private ItemCategorySO[] _additionalCategories;
        [SerializeField] private GameObject _selection;

        [SerializeField] private LocalizeStringEvent _localizeStringEvent;

        private Button _button;
        private int    _index;

        public LocalizeStringEvent LocalizeStringEvent => _localizeStringEvent;

        public bool All => _all;
        /// <summary>
        /// Built anew on each read: the additional categories first, then each type's categories,
        /// with duplicates kept.
        /// </summary>
        public List<ItemCategorySO> Categories => _additionalCategories.Concat(_types.SelectMany(x => x.Categories)).ToList();
        public GameObject Selection => _selection;
        public int        Index     => _index;

        /// <summary>
        /// Adds a listener on every call, so calling this twice makes a single click raise OnClick
        /// twice.
        /// </summary>
        public void Initialize(int p_index)
        {
            _index  = p_index;
            _button = GetComponent<Button>();

            _button.onClick.AddListener(PublishOnClick);
        }

        private void PublishOnClick() => OnClick?.Invoke(_index, false, true);
    }
}
