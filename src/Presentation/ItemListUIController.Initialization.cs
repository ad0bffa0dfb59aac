/*
 * Sets up the shared state of an item list panel. It gets the input manager, the main camera, a
 * drag controller with its options, and the slots' parent, then sets up the tabs, the sorting
 * labels and the slot pool, in that order. Derived lists keep their shown slots in _slotsLookup,
 * keyed by item GUID, and supply the silver and weight texts.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Input.Logic;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Items.Presentation
{
    /// <summary>
    /// Panel elements: 1 holds the tabs, 2 the slots (made from its template), 5 the sorting labels.
    /// </summary>
    public abstract partial class ItemListUIController
    {
        private const int INITIALIZE_POOL_SIZE = 10;

        [SerializeField] private ItemListUIData _data;
        [SerializeField] private Button _previousTabButton;
        [SerializeField] private Button _nextTabButton;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private Image _scrollRectBackground;
        [SerializeField] private TextMeshProUGUI _silverText;
        [SerializeField] private TextMeshProUGUI _weightText;

        [SerializeField] private CanvasGroup _itemInfoMainGroup;
        [SerializeField] private CanvasGroup _itemInfoDurabilityGroup;
        [SerializeField] private TextMeshProUGUI _itemInfoTitle;
        [SerializeField] private TextMeshProUGUI _itemInfoDescription;
        [SerializeField] private TextMeshProUGUI _itemInfoType;
        [SerializeField] private TextMeshProUGUI _itemInfoWeight;
        [SerializeField] private TextMeshProUGUI _itemInfoValue;
        [SerializeField] private TextMeshProUGUI _itemInfoDurability;
        [SerializeField] private Image _itemInfoIcon;

        /// <summary>
        /// This is protected so that derived lists can rebuild it. ItemStacksListUIController
        /// clears it and keys each slot by its item's GUID.
        /// </summary>
        protected Dictionary<Guid, ItemSlot> _slotsLookup = new();

        private readonly Stack<ItemSlot> _slotsPool = new();
        private ItemTab[] _tabs;
        private SortingLabel[] _labels;
        private DragAndDropController _dragAndDropController;
        private DragOptions _currentDragOptions;
        private Transform _slotsContentTransform;
        private IInputSceneManager _inputSceneManager;
        private Camera _currentCamera;
        private ItemSlot _selectedSlot;
        private ItemSlot _lastSelectedSlot;
        private ItemStack _currentItemStackInInfo;
        private int _currentTabIndex;
        private ItemSortingType _currentSortingType;
        private bool _ascendingSorting;
        private bool _allCategoriesAreAllowed = true;
        private List<ItemCategorySO> _allowedCategories;

        public override void Initialize(ISceneContainer p_sceneContainer)
        {
            // The base call stores SceneContainer before anything else here runs.
            base.Initialize(p_sceneContainer);
            _inputSceneManager = p_sceneContainer.GetElement<IInputSceneManager>(true);
            // Camera.main is read once, so a camera that becomes main later is not seen through
            // this field.
            _currentCamera = Camera.main;
            _dragAndDropController = new DragAndDropController();
            // DragOptions is a struct, so this is a copy. Later changes to _data's options do not
            // reach it.
            _currentDragOptions = _data.DragOptions;
            // The panel needs at least three elements here; fewer throws IndexOutOfRangeException.
            _slotsContentTransform = PanelReferences.PanelElements[2].Transform;

            InitializeFilteringTabs();
            InitializeSortingLabels();
            ReinitializeSlotPool();
        }

        protected virtual void OnItemSlotSpawn(ItemSlot p_slot) { }

        /// <summary>
        /// ItemStacksListUIController sums GetTotalValue over its stacks here. An empty set of
        /// stacks gives "0".
        /// </summary>
        protected abstract string GetSilverText();

        /// <summary>
        /// ItemStacksListUIController sums item weight times amount over its stacks.
        /// </summary>
        protected abstract string GetWeightText();

        private class SortingLabel
        {
            public ItemSortingType SortingType;
            public Button Button;
            public Transform Arrow;
        }
    }
}
