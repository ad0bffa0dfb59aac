/*
 * One tooltip row showing an item's icon, name and amount, with the amount wrapped in parentheses,
 * so "3" shows as "(3)".
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLia.VF.Items.Presentation 
{
    public class ItemsListTooltipElement : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _nameText;
        [SerializeField] private TextMeshProUGUI _valueText;
        [SerializeField] private Image           _iconImage;

        public void SetTexts(string p_amount, Sprite p_sprite, string p_itemName)
        {
            _iconImage.sprite = p_sprite;
            _valueText.text   = "(" + p_amount + ")";
            _nameText.text    = p_itemName;
        }
    }
}
