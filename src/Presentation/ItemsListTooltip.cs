/*
 * A tooltip that lists items as rows spawned at runtime under a UiElement, with an optional title.
 * The UiElement creates and destroys the rows, one at a time or all at once.
 */
using ElleLia.Core.UI.Data;
using TMPro;
using UnityEngine;

namespace ElleLia.VF.Items.Presentation 
{
    public class ItemsListTooltip : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _optionalTitle;
        [SerializeField] private UiElement       _elements;

        public ItemsListTooltipElement CreateElement()
        {
            return _elements.AddRuntimeElement().GetComponent<ItemsListTooltipElement>();
        }

        public void RemoveElement(ItemsListTooltipElement p_element)
        {
            // The cast requires the row's transform to be a RectTransform.
            _elements.DestroyRuntimeElement((RectTransform) p_element.transform);
        }

        public void RemoveElements()
        {
            _elements.DestroyAllRuntimeElements();
        }

        /// <summary>
        /// The text is set even when the title is hidden.
        /// </summary>
        public void SetupTitle(bool p_isActive, string p_title)
        {
            _optionalTitle.gameObject.SetActive(p_isActive);
            _optionalTitle.text = p_title;
        }
    }
}
