/*
 * A dialog for choosing how many items of a stack to act on, from 1 up to the stack's amount or a
 * lower custom cap. Open fills in the texts and wires the buttons and the slider. Close resets the
 * value, drops the OnConfirm and OnCancel subscribers and removes all listeners. Callers must
 * therefore subscribe after each Open, and Close must come before the next Open or the listeners
 * pile up. The arrows set both the value and the slider, the slider sets the value, and both paths
 * refresh the totals.
 */
using AK.Wwise;
using ElleLia.VF.Items.Data;
using System;
using ElleLia.Core.UI.Data;
using UnityEngine;

namespace ElleLia.VF.Items.Presentation
{
    /// <summary>
    /// Bundles the four sounds the box plays; each post uses a null-conditional call, so any of
    /// them may be null.
    /// </summary>
    public class AmountBoxAudioData
    {
        public AK.Wwise.Event ChangeValueButtonSFX;
        public AK.Wwise.Event SelectButtonSFX;
        public AK.Wwise.Event CancelButtonSFX;
        public AK.Wwise.Event ConfirmButtonSFX;

        public AmountBoxAudioData(AK.Wwise.Event p_changeValueButtonSFX, AK.Wwise.Event p_selectButtonSFX, AK.Wwise.Event p_cancelButtonSFX, AK.Wwise.Event p_confirmButtonSFX)
        {
            ChangeValueButtonSFX = p_changeValueButtonSFX;
            SelectButtonSFX = p_selectButtonSFX;
            CancelButtonSFX = p_cancelButtonSFX;
            ConfirmButtonSFX = p_confirmButtonSFX;
        }
    }

    public class AmountBox
    {
        public event Action OnConfirm;
        public event Action OnCancel;

        private readonly UiElement _container;
        private readonly AmountBoxReferences _references;

        /// <summary>
        /// Reset to 1 by Close, so each opening starts at 1 unless the new maximum is lower.
        /// </summary>
        public int Value { get; private set; } = 1;

        private int _minValue = 1;
        private int _maxValue;
        private Item _currentItem;
        private AmountBoxAudioData _audioData;
        private Camera _currentCamera;

        public AmountBox(UiElement p_uiElement, AmountBoxAudioData p_audioData)
        {
            _container = p_uiElement;
            _audioData = p_audioData;

            _currentCamera = Camera.main;
            // The references component is looked up on the container's first child, so the prefab
            // must keep it there.
            _references    = _container.Transform.GetChild(0).GetComponent<AmountBoxReferences>();
        }

        public void Open(ItemStack p_itemStack, int p_customMax = Int32.MaxValue)
        {
            // For example, a stack of 7 with a custom cap of 5 allows at most 5; with the default
            // cap, the stack amount is the limit.
            int maxAmount = Math.Min(p_itemStack.Amount, p_customMax);
            UpdateInfo(p_itemStack.Item, maxAmount);
            _container.Transform.gameObject.SetActive(true);

            _references.AcceptButton.onClick.AddListener(ConfirmButtonClickedHandler);
            _references.CancelButton.onClick.AddListener(CancelButtonClickedHandler);
            _references.AddArrow.onClick.AddListener(AddOne);
            _references.RemoveArrow.onClick.AddListener(RemoveOne);
            _references.ValueSlider.onValueChanged.AddListener(SliderValueChangedHandler);
        }

        public void Close()
        {
            Value  = 1;
            OnConfirm = null;
            OnCancel = null;
            
            _container.Transform.gameObject.SetActive(false);
            
            _references.AcceptButton.onClick.RemoveAllListeners();
            _references.CancelButton.onClick.RemoveAllListeners();
            _references.AddArrow.onClick.RemoveAllListeners();
            _references.RemoveArrow.onClick.RemoveAllListeners();
            _references.ValueSlider.onValueChanged.RemoveAllListeners();
        }

        private void UpdateInfo(Item p_item, int p_amount)
        {
            _maxValue = p_amount;
            _currentItem = p_item;

            // Keeps Value within the new maximum. The slider is then set back to 0 without
            // notification, which matches the value of 1 that Close leaves.
            Value = Mathf.Min(Value, _maxValue);
            
            _references.ItemName.text = _currentItem.Name;
            _references.ItemValue.text = $"{_currentItem.GetValue()}";
            _references.ItemWeight.text = $"{_currentItem.Weight}";
            _references.ItemIcon.sprite = _currentItem.Icon;
            _references.CurrentAmount.text = $"{Value}/{_maxValue}";
            _references.ValueSlider.SetValueWithoutNotify(0.0f);
        }

        private void ConfirmButtonClickedHandler()
        {
            _audioData.ConfirmButtonSFX?.Post(_currentCamera.gameObject);
            OnConfirm?.Invoke();
        }
        
        private void CancelButtonClickedHandler()
        {
            _audioData.CancelButtonSFX?.Post(_currentCamera.gameObject);
            OnCancel?.Invoke();
        }

        private void AddOne()
        {
            _audioData.SelectButtonSFX?.Post(_currentCamera.gameObject);
            
            Value = Mathf.Clamp(Value + 1, _minValue, _maxValue);
            // Maps Value onto 0..1 as (Value−1)/(max−1); with a max of 5 and Value 3 that gives
            // 0.5. Reaching the max sets exactly 1, which also avoids dividing by zero when the
            // max is 1.
            float percentage  = Mathf.Approximately(Value, _maxValue) ? 1.0f : (Value - 1) / (float)(_maxValue - 1);
            _references.ValueSlider.SetValueWithoutNotify(percentage);
            UpdateAmount();
        }

        private void RemoveOne()
        {
            _audioData.SelectButtonSFX?.Post(_currentCamera.gameObject);
            
            Value = Mathf.Clamp(Value - 1, _minValue, _maxValue);
            // At the minimum the slider goes to exactly 0, which also covers a max of 1 without
            // dividing by zero; otherwise the mapping is the same as in AddOne.
            float percentage  = Mathf.Approximately(Value, _minValue) ? 0.0f : (Value - 1) / (float)(_maxValue - 1);
            _references.ValueSlider.SetValueWithoutNotify(percentage);
            UpdateAmount();
        }

        private void SliderValueChangedHandler(float p_value)
        {
            // The exact ends give min and max. In between, the value is rounded down and kept at
            // or below max−1 but not below min, so only the far right end reaches a max above 1.
            // For example, max 5 and 0.6 give 1 + (int)2.4 = 3.
            if(Mathf.Approximately(p_value, 1.0f))
            {
                Value = _maxValue;
            }
            else if(Mathf.Approximately(p_value, 0.0f))
            {
                Value = _minValue;
            }
            else
            {
                Value = Mathf.Max(_minValue, Mathf.Min(_minValue + (int)((_maxValue - 1) * p_value), _maxValue - 1));
            }

            UpdateAmount();
        }

        /// <summary>
        /// Totals scale with Value: an item worth 10 and weighing 2 shows 30 and 6 for an amount of
        /// 3.
        /// </summary>
        private void UpdateAmount()
        {
            int itemTotalValue = _currentItem.GetValue() * Value;
            _references.ItemValue.text = $"{itemTotalValue}";
            _references.ItemWeight.text = $"{_currentItem.Weight * Value}";
            _references.CurrentAmount.text = $"{Value}/{_maxValue}";
        }
    }
}
