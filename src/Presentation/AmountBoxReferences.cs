/*
 * Gathers the inspector-assigned buttons, texts, icon and slider of the amount dialog and exposes
 * them read-only. AmountBox finds this component on its container's first child and does all of
 * the wiring and text updates.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Items.Presentation 
{
    public class AmountBoxReferences : MonoBehaviour
    {
        [SerializeField]
        private Button _acceptButton;
        
        [SerializeField]
        private Button _cancelButton;
        
        [SerializeField]
        private Button _removeArrow;
        
        [SerializeField]
        private Button _addArrow;
        
        [SerializeField]
        private Image _itemIcon;
        
        [SerializeField]
        private TextMeshProUGUI _itemName;
        
        [SerializeField]
        private TextMeshProUGUI _itemWeight;
        
        [SerializeField]
        private TextMeshProUGUI _itemValue;
        
        [SerializeField]
        private TextMeshProUGUI _currentValue;
        
        /// <summary>
        /// AmountBox drives this slider with values from 0 to 1, so its range must cover that.
        /// </summary>
        [SerializeField]
        private Slider _valueSlider;

        public Button AcceptButton => _acceptButton;
        
        public Button CancelButton => _cancelButton;
        
        public Button RemoveArrow => _removeArrow;
        
        public Button AddArrow => _addArrow;
        
        public Image          ItemIcon => _itemIcon;
        
        public TextMeshProUGUI ItemName => _itemName;
        
        public TextMeshProUGUI ItemWeight => _itemWeight;
        
        public TextMeshProUGUI ItemValue => _itemValue;
        
        /// <summary>
        /// Exposes the _currentValue field, into which AmountBox writes text such as "3/5".
        /// </summary>
        public TextMeshProUGUI CurrentAmount => _currentValue;
        
        public Slider ValueSlider => _valueSlider;
    }
}
