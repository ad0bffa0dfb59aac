/*
 * Drives a tabbed, sortable list of item slots. Slots come from a last-in first-out pool that
 * refills in batches, are shown or hidden by the active tab and any category restriction, and are
 * reordered under their parent whenever the sort changes. PreActivationLogic picks a tab, resets
 * highlights and selection, wires the previous/next buttons and mouse scroll, and applies a forced
 * name sort. DeactivationLogic removes that button and scroll wiring, so the two must stay paired.
 * Slot events feed selection, click and drag handlers that ignore input during a drag, and
 * selection fills an info panel that is redrawn on locale change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLia.Core.UI.Data;
using ElleLia.Core.UI.Logic;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Inventory.Presentation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace ElleLia.VF.Items.Presentation
{
    public abstract partial class ItemListUIController : PanelController
    {
        /// <summary>
        /// These events carry no arguments, so listeners read SelectedSlot. OnSlotSelected fires
        /// after the info panel is filled, and OnSlotDeselected fires before SelectedSlot is
        /// cleared.
        /// </summary>
        public event Action OnSlotSelected;
        public event Action OnSlotDeselected;
        public event Action OnSlotLeftClicked;
        public event Action OnSlotRightClicked;
        
        public event Action<ItemTab> OnTabChanged;

        public ItemSlot SelectedSlot => _selectedSlot;
        /// <summary>
        /// The enumeration order of this view is the current sort order, because each sort rebuilds
        /// the dictionary.
        /// </summary>
        public IReadOnlyDictionary<Guid, ItemSlot> SlotsLookup => _slotsLookup;
        public DragAndDropController DragAndDropController => _dragAndDropController;

        public ItemTab[] Tabs => _tabs;

        public override void PreActivationLogic()
        {
            // Tab visibility must be set before the scan below, which only considers tabs that are
            // still active.
            SetTabsVisibility();
            for(var i = 0; i < _tabs.Length; i++)
            {
                if (_tabs[i].gameObject.activeSelf && _tabs[i].GetComponent<Button>().enabled)
                {
                    // Forced so the Selection marker and slot visibility refresh even when the
                    // first usable tab is already the current index. SFX is off because this is
                    // setup, not a user action.
                    SetTab(i, true,false);
                    break;
                }
            }
            
            foreach (ItemSlot itemSlot in _slotsPool)
            {
                itemSlot.ResetHighlight();
            }
            
            foreach (ItemSlot itemSlot in _slotsLookup.Values)
            {
                itemSlot.ResetHighlight();
            }
            
            // Both the pooled slots and the live slots were un-highlighted above, so no stale
            // selection survives reactivation.
            _lastSelectedSlot = null;
            _selectedSlot = null;

            // DeactivationLogic removes these listeners, so repeated activations do not stack
            // handlers on the buttons.
            _previousTabButton.onClick.AddListener(() => SetTab(GetPreviousTabIndex(), false, true));
            _nextTabButton.onClick.AddListener(() => SetTab(GetNextTabIndex(), false, true));

            // Forcing the sort also resets the direction and shows only the Name arrow with its
            // default orientation. Clearing the flag here is redundant but harmless.
            _ascendingSorting = false;
            SetSorting(ItemSortingType.Name,true, false);

            UpdateSilver();
            UpdateWeight();

            ResetItemInfo();

            // Removing the handler before adding it keeps a single subscription even if activation
            // runs twice without deactivation.
            _inputSceneManager.UiInputLayout.MouseScroll.OnPerformed -= ScrollHandler;
            _inputSceneManager.UiInputLayout.MouseScroll.OnPerformed += ScrollHandler;
        }

        public override void DeactivationLogic()
        {
            base.DeactivationLogic();
            _previousTabButton.onClick.RemoveAllListeners();
            _nextTabButton.onClick.RemoveAllListeners();
            
            _inputSceneManager.UiInputLayout.MouseScroll.OnPerformed -= ScrollHandler;
        }

        public override void OnUpdate()
        {
            // The drag controller has no per-frame hook of its own and is advanced here every
            // frame.
            _dragAndDropController.Update();
        }

        public override void OnLocaleChanged()
        {
            base.OnLocaleChanged();

            // Only an item currently shown in the info panel is redrawn. ResetItemInfo clears this
            // reference, so a hidden panel stays hidden.
            if (_currentItemStackInInfo != null)
            {
                SetItemInfo(_currentItemStackInInfo);
            }
        }
        
        public void SetUiCategoriesRestrictions(bool p_restrict, params ItemCategorySO[] p_restrictedCategories)
        {
            // With p_restrict false the old _allowedCategories list is kept but ignored. A null
            // category array becomes an empty list, which hides every tab that is not marked All.
            // Tab visibility is recomputed only in PreActivationLogic.
            _allCategoriesAreAllowed = !p_restrict;
            if (!_allCategoriesAreAllowed)
            {
                _allowedCategories = p_restrictedCategories?.ToList() ?? new List<ItemCategorySO>();
            }
        }

        private void ScrollHandler(float p_value)
        {
            // Scrolling applies only when the pointer is over the list background. RaycastAll
            // reports every UI object under the mouse, not just the topmost.
            List<RaycastResult> raycastResults = new List<RaycastResult>(32);
            
            PointerEventData pointerEventData = new PointerEventData(EventSystem.current) {position = Mouse.current.position.ReadValue()};
            EventSystem.current.RaycastAll(pointerEventData, raycastResults);

            for (var i = 0; i < raycastResults.Count; i++)
            {
                if (raycastResults[i].gameObject == _scrollRectBackground.gameObject)
                {
                    // The offset is p_value * ScrollSensitivity * -0.1 on the y axis. For example,
                    // a scroll of 120 with sensitivity 5 moves the content by -60 units.
                    _scrollRect.content.anchoredPosition += new Vector2(0, p_value * _data.ScrollSensitivity * -0.1f);
                    // Writing back the clamped normalized position pulls the content back inside
                    // its bounds after an overscroll.
                    _scrollRect.verticalNormalizedPosition = Mathf.Clamp01(_scrollRect.verticalNormalizedPosition);
                    break;
                }
            }
        }
        
        protected void PutBackSlotToPool(ItemSlot p_slot)
        {
            // Slots are fully reset before pooling, so one reused from the pool carries no drag or
            // highlight state.
            p_slot.ResetDrag();
            p_slot.ResetHighlight();
            p_slot.SetActive(false);
            _slotsPool.Push(p_slot);
        }

        protected ItemSlot GetSlotFromPool()
        {
            ItemSlot pooledElement = _slotsPool.Pop();
            
            OnItemSlotSpawn(pooledElement);
            
            // The refill runs after the pop. The pool must therefore be non-empty on entry, and
            // refilling as soon as it hits zero keeps that true for the next call.
            if (_slotsPool.Count == 0)
            {
                ReinitializeSlotPool();
            }

            return pooledElement;
        }

        private void CreateSlot()
        {
            // New slots are created under panel element 2 and stay inactive until taken from the
            // pool. Their event handlers are wired once here and remain attached while they sit in
            // the pool.
            ItemSlot slotToPool = PanelReferences.PanelElements[2].AddRuntimeElement().GetComponent<ItemSlot>();
            slotToPool.Initialize();
            slotToPool.SetActive(false);
            slotToPool.OnSelect += SlotSelectionHandler;
            slotToPool.OnLeftClick += SlotClickedHandler;
            slotToPool.OnRightClick += SlotRightClickedHandler;
            slotToPool.OnDeselect += SlotDeselectionHandler;
            slotToPool.OnBeginDragEv += OnBeginDragHandler;
            slotToPool.OnEndDragEv += OnEndDragHandler;
            slotToPool.OnDragEv += OnDragHandler;
            
            _slotsPool.Push(slotToPool);
        }

        private void ReinitializeSlotPool()
        {
            for(int i = 0; i < INITIALIZE_POOL_SIZE; i++)
            {
                CreateSlot();
            }
        }

        private void SlotSelectionHandler(ItemSlot p_slot)
        {
            if(_dragAndDropController.IsDragging)
            { return; }
            
            // The selected slot is resolved through _slotsLookup by its item's GUID, so a slot
            // must be registered there under that key before it can be selected.
            _selectedSlot = _slotsLookup[p_slot.ItemStack.Item.GUID];
            SetItemInfo(SelectedSlot.ItemStack);
            OnSlotSelected?.Invoke();
        }

        protected void SlotDeselectionHandler(ItemSlot p_slot)
        {
            if(_dragAndDropController.IsDragging)
            { return; }
            
            // The event fires before _selectedSlot is cleared, so listeners can still read
            // SelectedSlot during the callback.
            OnSlotDeselected?.Invoke();
            _lastSelectedSlot = _selectedSlot;
            _selectedSlot = null;
            ResetItemInfo();
        }

        private void SlotClickedHandler(ItemSlot p_slot)
        {
            if(_dragAndDropController.IsDragging)
            { return; }
            
            OnSlotLeftClicked?.Invoke();
        }
        private void SlotRightClickedHandler(ItemSlot p_slot)
        {
            if(_dragAndDropController.IsDragging)
            { return; }
            
            OnSlotRightClicked?.Invoke();
        }

        public void UpdateAllStacksVisibility()
        {
            foreach (ItemSlot itemSlot in _slotsLookup.Values)
            {
                // Visibility depends on the current tab plus the category restriction. This must
                // run again after either changes or after slots are added.
                itemSlot.UpdateVisibility(_tabs[_currentTabIndex], _allowedCategories, _allCategoriesAreAllowed);
            }
        }

        public void UpdateStackVisibility(Guid p_guid)
        {
            // Cheaper than the full pass when only one stack changed. The GUID must already be in
            // _slotsLookup.
            _slotsLookup[p_guid].UpdateVisibility(_tabs[_currentTabIndex], _allowedCategories, _allCategoriesAreAllowed);
        }

        protected void InitializeFilteringTabs()
        {
            var tabsRef = PanelReferences.PanelElements[1];
            // Tab order and indices come from the child order under panel element 1. Each tab is
            // given its own index so its click can call SetTab with it.
            _tabs = tabsRef.Transform.GetComponentsInChildren<ItemTab>();
            
            for (short i = 0; i < _tabs.Length; i++)
            {
                _tabs[i].Initialize(i);
                _tabs[i].OnClick += SetTab;
            }
        }

        private short GetNextTabIndex()
        {
            // Scans forward for the next tab that is active and interactable. For example, with
            // four tabs and the current one at 1, tab 3 is returned if tab 2 is inactive.
            for (var i = _currentTabIndex; i < _tabs.Length - 1; i++)
            {
                if (_tabs[i + 1].gameObject.activeSelf && _tabs[i + 1].gameObject.GetComponent<Button>().interactable)
                {
                    return (short) (i + 1);
                }
            }
            // If nothing qualifies after the current tab, the search wraps to the first qualifying
            // tab. Enumerable.First throws if no tab qualifies at all.
            return (short) Array.IndexOf(_tabs, _tabs.First(x => x.gameObject.activeSelf && x.gameObject.GetComponent<Button>().interactable));
        }
        
        private int GetPreviousTabIndex()
        {
            // Mirrors GetNextTabIndex backwards and wraps to the last qualifying tab.
            for (int i = _currentTabIndex; i > 0; i--)
            {
                if (_tabs[i - 1].gameObject.activeSelf && _tabs[i - 1].gameObject.GetComponent<Button>().interactable)
                {
                    return i - 1;
                }
            }
            return Array.IndexOf(_tabs, _tabs.Last(x => x.gameObject.activeSelf && x.gameObject.GetComponent<Button>().interactable));
        }

        public void SetTab(int p_tabIndex, bool p_forceSet, bool p_playSFX = true)
        {
            // A click on the already-active tab does nothing unless the call is forced.
            if(!p_forceSet && p_tabIndex == _currentTabIndex)
            { return; }
            
            if(p_playSFX)
            {_data.TabChangeButtonSFX?.Post(_currentCamera.gameObject);}
            
            // The marker on the old tab is cleared before the index moves. Otherwise both tabs
            // would show as selected.
            _tabs[_currentTabIndex].Selection.SetActive(false);
            
            _currentTabIndex = p_tabIndex;

            _tabs[_currentTabIndex].Selection.SetActive(true);

            // Gives the new tab UI focus, so keyboard and gamepad navigation starts from it.
            EventSystem.current.SetSelectedGameObject(_tabs[_currentTabIndex].gameObject);

            foreach (ItemSlot itemSlot in _slotsLookup.Values)
            {
                itemSlot.UpdateVisibility(_tabs[_currentTabIndex], _allowedCategories, _allCategoriesAreAllowed);
            }
            
            // The public event fires before the subclass hook, and both run after slot visibility
            // has been updated.
            OnTabChanged?.Invoke(_tabs[_currentTabIndex]);
            OnSetTab(_tabs[_currentTabIndex]);
        }
        
        protected virtual void OnSetTab(ItemTab p_currentTab) { }

        private void SetTabsVisibility()
        {
            for (int i = 0; i < _tabs.Length; i++)
            {
                // Every tab is re-enabled first, so a tab hidden by an earlier restriction
                // reappears once it is allowed again.
                _tabs[i].gameObject.SetActive(true);
                
                if (_allCategoriesAreAllowed || _tabs[i].All)
                {
                    continue;
                }
                
                var hasAllowedCategory = false;
                for (int j = 0; j < _tabs[i].Categories.Count; j++)
                {
                    if (_allCategoriesAreAllowed || _allowedCategories.Contains(_tabs[i].Categories[j]))
                    {
                        hasAllowedCategory = true;
                        break;
                    }
                }

                // A restricted tab stays visible only if at least one of its categories is in
                // _allowedCategories. An All tab is always kept.
                if (!hasAllowedCategory)
                {
                    _tabs[i].gameObject.SetActive(false);
                }
            }
        }

        private void InitializeSortingLabels()
        {
            var sortingLabels = PanelReferences.PanelElements[5].GetAllReferencesOfType<ItemSortingLabelRef>().ToArray();
            
            // A count mismatch is only logged. SetSorting indexes _labels by (int)ItemSortingType,
            // so the labels must also appear in enum order.
            if (Enum.GetValues(typeof(ItemSortingType)).Length != sortingLabels.Length)
            {
                Debug.LogError("The amount of sorting buttons is no the same as sorting enum elements!");
            }

            _labels = new SortingLabel[sortingLabels.Length];
            
            for (var i = 0; i < _labels.Length; i++)
            {
                _labels[i] = new SortingLabel
                {
                    SortingType = sortingLabels[i].Sorting,
                    Button = sortingLabels[i].Button,
                    Arrow = sortingLabels[i].Arrow
                };

                _labels[i].Arrow.gameObject.SetActive(false);
                
                // The sorting type is copied into a local. Each lambda then captures its own value
                // instead of the shared loop variable.
                var sorting = _labels[i].SortingType;
                _labels[i].Button.onClick.AddListener(() => SetSorting(sorting, false, true));
            }
        }

        private void SetSorting(ItemSortingType p_sortingType, bool p_force = false, bool p_playSFX = true)
        {
            if(p_playSFX)
            {_data.SortButtonSFX?.Post(_currentCamera.gameObject);}
            
            // Clicking the active sort column flips the direction and its arrow rather than
            // resetting them.
            if (_currentSortingType == p_sortingType && !p_force)
            {
                _ascendingSorting = !_ascendingSorting;
                ReverseSortingArrow();
                UpdateSlotsWithCurrentSorting();
                return;
            }

            // A new column always starts in the default direction. The arrow's y scale is forced
            // to 1 to match, undoing any earlier flip of that arrow.
            _ascendingSorting = false;
            
            _labels[(int)_currentSortingType].Arrow.gameObject.SetActive(false);

            _currentSortingType = p_sortingType;

            var arrowScale = _labels[(int)_currentSortingType].Arrow.transform.localScale;
            _labels[(int) _currentSortingType].Arrow.transform.localScale = new Vector3(arrowScale.x, 1, arrowScale.z);
            
            _labels[(int)_currentSortingType].Arrow.gameObject.SetActive(true);

            UpdateSlotsWithCurrentSorting();
        }

        private void ReverseSortingArrow()
        {
            var arrowScale = _labels[(int) _currentSortingType].Arrow.transform.localScale;
            // Negating the y scale mirrors the arrow vertically. Two flips restore it to its
            // original orientation.
            _labels[(int) _currentSortingType].Arrow.transform.localScale = new Vector3(arrowScale.x, -arrowScale.y, arrowScale.z);
        }

        protected void UpdateSlotsWithCurrentSorting()
        {
            switch (_currentSortingType)
            {
                case ItemSortingType.Name:
                    SortByName();
                    break;
                case ItemSortingType.Amount:
                    SortByAmount();
                    break;
                case ItemSortingType.Duration:
                    SortByDuration();
                    break;
                case ItemSortingType.Weight:
                    SortByWeight();
                    break;
                case ItemSortingType.Value:
                    SortByValue();
                    break;
                default:
                    // A sorting type with no case here throws, so any new enum value needs a case.
                    throw new ArgumentOutOfRangeException();
            }

            // Each slot's sibling index is set from the enumeration order of the rebuilt
            // dictionary. This moves the transforms under their parent into sorted order:
            // enumerated A, B, C become siblings 0, 1, 2.
            var index = 0;
            foreach (ItemSlot itemSlot in _slotsLookup.Values)
            {
                itemSlot.transform.SetSiblingIndex(index);
                index++;
            }
        }

        private void SortByName()
        {
            // In the default direction (flag false), names sort A to Z. The numeric sorts below
            // instead put the largest value first by default.
            _slotsLookup = _ascendingSorting
                ? _slotsLookup.OrderByDescending(x => x.Value.ItemStack.Item.Name).ToDictionary(x => x.Key, x => x.Value) : 
                _slotsLookup.OrderBy(x => x.Value.ItemStack.Item.Name).ToDictionary(x => x.Key, x => x.Value);
        }
        
        private void SortByAmount()
        {
            _slotsLookup = _ascendingSorting
                ? _slotsLookup.OrderBy(x => x.Value.ItemStack.Amount).ToDictionary(x => x.Key, x => x.Value) : 
                _slotsLookup.OrderByDescending(x => x.Value.ItemStack.Amount).ToDictionary(x => x.Key, x => x.Value);
        }
        
        private void SortByDuration()
        {
            _slotsLookup = _ascendingSorting
                ? _slotsLookup.OrderBy(x => x.Value.ItemStack.Item.GetDurabilityPercentage()).ToDictionary(x => x.Key, x => x.Value) : 
                _slotsLookup.OrderByDescending(x => x.Value.ItemStack.Item.GetDurabilityPercentage()).ToDictionary(x => x.Key, x => x.Value);
        }
        
        private void SortByWeight()
        {
            // Sorts by total stack weight. A stack of four items weighing 2.5 each (10) comes
            // before one item weighing 8 in the default descending direction.
            _slotsLookup = _ascendingSorting
                ? _slotsLookup.OrderBy(x => x.Value.ItemStack.Item.Weight * x.Value.ItemStack.Amount).ToDictionary(x => x.Key, x => x.Value) : 
                _slotsLookup.OrderByDescending(x => x.Value.ItemStack.Item.Weight * x.Value.ItemStack.Amount).ToDictionary(x => x.Key, x => x.Value);
        }
        
        private void SortByValue()
        {
            // Value is also taken per stack as item value times amount, matching the weight sort.
            _slotsLookup = _ascendingSorting
                ? _slotsLookup.OrderBy(x => x.Value.ItemStack.Item.GetValue() * x.Value.ItemStack.Amount).ToDictionary(x => x.Key, x => x.Value) : 
                _slotsLookup.OrderByDescending(x => x.Value.ItemStack.Item.GetValue() * x.Value.ItemStack.Amount).ToDictionary(x => x.Key, x => x.Value);
        }
        
        private void OnBeginDragHandler(PointerEventData p_eventData)
        {
            // The drag starts from SelectedSlot, not from the slot that raised the event. The info
            // panel is hidden while dragging.
            _selectedSlot?.Shrink();
            _dragAndDropController.BeginDrag(p_eventData, SelectedSlot, _slotsContentTransform, _currentDragOptions);
            ResetItemInfo();
        }

        private void OnDragHandler(PointerEventData p_eventData)
        {
            _dragAndDropController.Drag(p_eventData);
        }

        private void OnEndDragHandler(PointerEventData p_eventData)
        {
            // Selection handlers were ignored during the drag, so _selectedSlot is still the slot
            // that began it.
            _selectedSlot?.Unshrink();
            _dragAndDropController.EndDrag(p_eventData);
            ResetItemInfo();
        }

        public void SetItemInfo(ItemStack p_item)
        {
            _itemInfoMainGroup.alpha = 1f;

            // Kept so OnLocaleChanged can redraw the panel with new localized strings.
            _currentItemStackInInfo = p_item;

            _itemInfoDescription.text = p_item.Item.LocalizedDescription.GetLocalizedString();
            _itemInfoTitle.text = p_item.Item.LocalizedName.GetLocalizedString();
            _itemInfoType.text = p_item.Item.ItemCategory.LocalizedName;
            _itemInfoIcon.sprite = p_item.Item.Icon;
            // The panel shows per-item weight and value, while sorting uses stack totals.
            _itemInfoWeight.text = $"{p_item.Item.Weight}";
            _itemInfoValue.text = $"{p_item.Item.GetValue()}";
            
            // The durability row is shown only for items implementing IDurableItem. Otherwise it
            // is hidden and its text is cleared.
            if(p_item.Item is IDurableItem durableItem)
            {
                _itemInfoDurabilityGroup.alpha = 1f;
                _itemInfoDurability.text = $"{durableItem.GetDurabilityPercentage()}%";
            }
            else
            {
                _itemInfoDurabilityGroup.alpha = 0f;
                _itemInfoDurability.text = "";
            }
        }
        
        protected void ResetItemInfo()
        {
            // The panel is hidden by alpha rather than deactivated, and clearing the stored stack
            // stops locale changes from showing it again.
            _itemInfoMainGroup.alpha = 0f;
            _currentItemStackInInfo = null;
        }

        protected void UpdateSilver()
        {
            // PreActivationLogic calls this and UpdateWeight once, so the labels keep their
            // activation-time text until called again.
            _silverText.SetText(GetSilverText());
        }
        
        protected void UpdateWeight()
        {
            _weightText.SetText(GetWeightText());
        }
    }
}
