/*
 * A UI slot that shows one item stack and turns pointer input into events for whatever manages the
 * slots. Initialize must run first: it caches the components and the main camera that the handlers
 * and sound posts rely on, and sets the slot's visibility from the stack state. Clicks and hovers
 * are ignored unless a stack is present, its state is Normal and no drag is in progress. Drag
 * events skip that check and always raise their own events. Subclasses supply the stack, icon and
 * parameters parent, and may resize themselves through Shrink and Unshrink.
 */
using System;
using AK.Wwise;
using ElleLia.VF.Items.Data;
using ElleLia.VF.Items.Presentation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ElleLia.Core.UI.Data;

namespace ElleLia.VF.Items.Inventory.Presentation 
{
    [RequireComponent(typeof(CanvasGroup), typeof(RectTransform))]
    public abstract class ItemSlot : MonoBehaviour, IDraggable, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>
        /// Click and hover events carry the slot itself, while the drag events below carry only the
        /// raw pointer data, so drag listeners must already know which slot they belong to.
        /// </summary>
        public event Action<ItemSlot> OnLeftClick;
        public event Action<ItemSlot> OnRightClick;
        public event Action<ItemSlot> OnSelect;
        public event Action<ItemSlot> OnDeselect;
        
        public event Action<PointerEventData> OnBeginDragEv;
        public event Action<PointerEventData> OnDragEv;
        public event Action<PointerEventData> OnEndDragEv;
        /// <summary>
        /// Optional: every use checks for null, so a slot without a highlight object still works.
        /// </summary>
        [SerializeField]private GameObject   _hoverHighlight;
        /// <summary>
        /// Each sound is posted on the game object of the camera cached in Initialize, and the
        /// null-conditional call skips a missing event.
        /// </summary>
        [SerializeField] private AK.Wwise.Event _leftClickSFX;
        [SerializeField] private AK.Wwise.Event _rightClickSFX;
        [SerializeField] private AK.Wwise.Event _hoverSFX;
        [SerializeField] private AK.Wwise.Event _dragStartSFX;
        [SerializeField] private AK.Wwise.Event _dragEndSFX;
        public abstract ItemStack ItemStack { get; }
        protected abstract Image Icon { get; }
        public abstract GameObject ParamsParent { get; }

        public RectTransform RectTransform => _rectTransform;
        public CanvasGroup CanvasGroup => _canvasGroup;

        /// <summary>
        /// A missing stack counts as Hidden, which the pointer handlers treat like any other
        /// non-Normal state.
        /// </summary>
        protected virtual ItemStackState StackState => ItemStack?.State ?? ItemStackState.Hidden;
        
        private RectTransform _rectTransform;
        private CanvasGroup _canvasGroup;
        private Button _button;

        /// <summary>
        /// True from OnBeginDrag until OnEndDrag finishes; while it is set, clicks and hover
        /// changes are ignored.
        /// </summary>
        private bool _isDragged = false;
        /// <summary>
        /// Read from Camera.main once in Initialize and kept, so every sound of this slot is posted
        /// on that camera.
        /// </summary>
        private Camera _currentCamera;

        public virtual void Initialize()
        {
            _rectTransform = GetComponent<RectTransform>();
            _canvasGroup = GetComponent<CanvasGroup>();
            _button = GetComponent<Button>();

            _currentCamera = Camera.main;
            
            // A slot with no stack keeps whatever active state it already had.
            if(ItemStack != null)
            {
                SetActive(StackState == ItemStackState.Normal);
            }
            
            if(_hoverHighlight != null)
            {
                _hoverHighlight.SetActive(false);
            }
        }
        
        private void OnDestroy()
        {
        }

        public virtual void Dispose()
        {
            _button.onClick.RemoveAllListeners();
        }

        public virtual void SetActive(bool p_active) => gameObject.SetActive(p_active);

        /// <summary>
        /// Only the left and right buttons act; a middle click passes the guard but does nothing.
        /// </summary>
        public void OnPointerClick(PointerEventData p_eventData)
        {
            if(ItemStack == null || StackState != ItemStackState.Normal || _isDragged == true)
            {
                return;
            }
            
            
            if(p_eventData.button == PointerEventData.InputButton.Left)
            {
                _leftClickSFX?.Post(_currentCamera.gameObject);
                OnLeftClick?.Invoke(this);
            }
            else if(p_eventData.button == PointerEventData.InputButton.Right)
            {
                _rightClickSFX?.Post(_currentCamera.gameObject);
                OnRightClick?.Invoke(this);
            }
        }

        /// <summary>
        /// Plays the hover sound, shows the highlight and then raises OnSelect; OnPointerExit
        /// undoes the highlight and raises OnDeselect under the same guard.
        /// </summary>
        public void OnPointerEnter(PointerEventData p_eventData)
        {
            if(ItemStack == null || StackState != ItemStackState.Normal || _isDragged == true)
            {
                return;
            }

            _hoverSFX?.Post(_currentCamera.gameObject);
            
            if(_hoverHighlight != null)
            {
                _hoverHighlight.SetActive(true);
            }
            
            OnSelect?.Invoke(this);
        }

        /// <summary>
        /// Because exit is ignored while dragging, a drag that leaves the slot raises no
        /// OnDeselect, and OnBeginDrag has already cleared the highlight.
        /// </summary>
        public void OnPointerExit(PointerEventData p_eventData)
        {
            if(ItemStack == null || StackState != ItemStackState.Normal || _isDragged == true)
            {
                return;
            }
            
            if(_hoverHighlight != null)
            {
                _hoverHighlight.SetActive(false);
            }
            
            OnDeselect?.Invoke(this);
        }

        public void ResetHighlight()
        {
            if(_hoverHighlight != null)
            {
                _hoverHighlight.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the slot and clears its highlight when it has no stack, the stack is Hidden, the
        /// tab isn't All and lacks the item's category, or a category filter is given that lacks
        /// it. A null list, or p_areAllCategoriesAllowed set to true, means no filter. This reads
        /// ItemStack.State directly, so an override of StackState doesn't change the result here.
        /// </summary>
        public void UpdateVisibility(ItemTab p_currentItemTab,System.Collections.Generic.List<ItemCategorySO> p_allowedCategories, bool p_areAllCategoriesAllowed)
        {
            if(ItemStack == null || ItemStack.State == ItemStackState.Hidden ||
               (!p_currentItemTab.All && !p_currentItemTab.Categories.Contains(ItemStack.Item.ItemCategory)) ||
               (!p_areAllCategoriesAllowed && p_allowedCategories != null && !p_allowedCategories.Contains(ItemStack.Item.ItemCategory)))
            {
                SetActive(false);
                ResetHighlight();
                return;
            }

            SetActive(true);
        }

        // This method is used on components that present items in different sizes (to show the selected item bigger than the rest)
        public virtual void Shrink()
        {
            return;
        }

        // This method is used on components that present items in different sizes (to shrink the other items when selected an item)
        public virtual void Unshrink()
        {
            return;
        }

        /// <summary>
        /// Clears the highlight and stops the slot from blocking raycasts, so during the drag
        /// pointer raycasts reach whatever lies under it; OnEndDrag restores this.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData p_eventData)
        {
            _dragStartSFX?.Post(_currentCamera.gameObject);
            ResetHighlight();
            _isDragged = true;
            _canvasGroup.blocksRaycasts = false;
            OnBeginDragEv?.Invoke(p_eventData);
        }

        public virtual void OnDrag(PointerEventData p_eventData)
        {
            OnDragEv?.Invoke(p_eventData);
        }

        /// <summary>
        /// A null p_eventData, as sent by ResetDrag, ends the drag without the end sound, and
        /// OnEndDragEv listeners then receive null. _isDragged is cleared only after those
        /// listeners have run.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData p_eventData)
        {
            if(p_eventData != null)
            {
                _dragEndSFX?.Post(_currentCamera.gameObject);
            }

            _canvasGroup.blocksRaycasts = true;
            OnEndDragEv?.Invoke(p_eventData);
            _isDragged = false;
        }

        /// <summary>
        /// Ends a drag from code with the same cleanup as a pointer drag end, minus the end sound.
        /// </summary>
        public virtual void ResetDrag()
        {
            OnEndDrag(null);
        }
    }
}
