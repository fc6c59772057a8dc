/*
 * An integer stepper with a text field, minus/plus and min/max buttons, bounded either by fixed
 * limits or by limit delegates that are re-read on every use. Typing is clamped live but does not
 * change the current value. Only submit and the four buttons reach ConfirmNumber, which records
 * the last confirmed value, raises OnNumberConfirm and refreshes the button states. A left click
 * outside the component while the field is focused reverts the text to the last confirmed value.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// 范围数值输入框
    /// </summary>
    public class NumberRangeInputer : MonoBehaviour
    {
        [SerializeField]
        private OblelinButton m_minusButton;
        [SerializeField]
        private OblelinButton m_plusButton;

        [SerializeField]
        private OblelinButton m_minButton;
        [SerializeField]
        private OblelinButton m_maxButton;

        [SerializeField]
        private TMP_InputField m_numberInput;

        private int m_minValue;
        [SerializeField]
        private int m_maxValue = 1;

        [SerializeField]
        private int m_currentValue;

        private int m_lastConfirmedValue;

        // 以上为 live中可能会变化的值

        // 使用委托替代 对 event 和 lab 的依赖
        Func<int> m_getMinValue;
        Func<int> m_getMaxValue;

        public event Action<int> OnNumberConfirm;

        /// <summary>
        /// When a delegate is set, it wins and the stored field is ignored. Each Setup overload
        /// clears the other source, which is why the fixed fields are zeroed when delegates are
        /// given.
        /// </summary>
        public int LegalMinValue => m_getMinValue != null ? m_getMinValue() : m_minValue;
        public int LegalMaxValue => m_getMaxValue != null ? m_getMaxValue() : m_maxValue;

        /// <summary>
        /// Fixed-limit setup. For example, Setup(0, 10, 3) shows "3" without raising onValueChanged
        /// and enables all four buttons, since 3 lies strictly inside 0..10.
        /// </summary>
        public void Setup(int min, int max, int current)
        {
            m_getMinValue = m_getMaxValue = null;

            m_minValue = min;
            m_maxValue = max;
            m_lastConfirmedValue = m_currentValue = current;
            m_numberInput.SetTextWithoutNotify(m_currentValue.ToString());

            UpdateButtonStates();
        }

        /// <summary>
        /// 支持动态改变最值边界
        /// </summary>
        /// <param name="getMinValue"></param>
        /// <param name="getMaxValue"></param>
        /// <param name="current"></param>
        public void Setup(Func<int> getMinValue, Func<int> getMaxValue, int current)
        {
            // Both limits now come from the delegates, so they may change between calls; every
            // button, submit and text change reads them again.
            m_minValue = m_maxValue = 0;

            m_getMinValue = getMinValue;
            m_getMaxValue = getMaxValue;

            m_lastConfirmedValue = m_currentValue = current;
            m_numberInput.SetTextWithoutNotify(m_currentValue.ToString());
            UpdateButtonStates();
        }

        /// <summary>
        /// 支持动态改变最大值边界
        /// </summary>
        /// <param name="min"></param>
        /// <param name="getMaxValue"></param>
        /// <param name="current"></param>
        public void Setup(int min, Func<int> getMaxValue, int current)
        {
            m_minValue = min;
            m_maxValue = 0;

            m_getMinValue = null;
            m_getMaxValue = getMaxValue;

            m_lastConfirmedValue = m_currentValue = current;
            m_numberInput.SetTextWithoutNotify(m_currentValue.ToString());
            UpdateButtonStates();
        }

        /// <summary>
        /// Sends the field a synthetic press with pointer id -1 (the left mouse button in Unity's
        /// event system) before selecting and activating it, so editing starts as if the field had
        /// been clicked.
        /// </summary>
        public void ForceFocus()
        {
            var eventData = new PointerEventData(EventSystem.current);
            eventData.pointerId = -1;
            m_numberInput.OnPointerDown(eventData);
            m_numberInput.Select();
            m_numberInput.ActivateInputField();
        }

        private void OnEnable()
        {
            m_minButton.OnClick.AddListener(OnMinButtonClicked);
            m_maxButton.OnClick.AddListener(OnMaxcButtonClicked);

            m_minusButton.OnClick.AddListener(OnMinusButtonClicked);
            m_plusButton.OnClick.AddListener(OnPlusButtonClicked);

            m_numberInput.onSubmit.AddListener(OnNumberSubmited);
            m_numberInput.onValueChanged.AddListener(OnInputTextChanged);

            // Subscribed only while enabled, so only clicks made while the component is active can
            // cancel editing.
            InputManager.UI.LeftClick.performed += OnUIMouseClicked;
        }

        private void OnDisable()
        {
            m_minButton.OnClick.RemoveListener(OnMinButtonClicked);
            m_maxButton.OnClick.RemoveListener(OnMaxcButtonClicked);

            m_minusButton.OnClick.RemoveListener(OnMinusButtonClicked);
            m_plusButton.OnClick.RemoveListener(OnPlusButtonClicked);

            m_numberInput.onSubmit.RemoveListener(OnNumberSubmited);
            m_numberInput.onValueChanged.RemoveListener(OnInputTextChanged);

            InputManager.UI.LeftClick.performed -= OnUIMouseClicked;
        }

        private void OnMinButtonClicked()
        {
            m_currentValue = LegalMinValue;
            m_numberInput.SetTextWithoutNotify(m_currentValue.ToString());
            ConfirmNumber(m_currentValue);
        }

        /// <summary>
        /// Confirms the current maximum directly; ConfirmNumber stores it as the current value.
        /// </summary>
        private void OnMaxcButtonClicked()
        {
            int legalMax = LegalMaxValue;
            m_numberInput.SetTextWithoutNotify(legalMax.ToString());
            ConfirmNumber(legalMax);
        }

        /// <summary>
        /// Steps up by one and confirms immediately. For example, current 9 with max 10 becomes 10,
        /// and the next press is ignored.
        /// </summary>
        private void OnPlusButtonClicked()
        {
            int legalMax = LegalMaxValue;
            if ( m_currentValue == legalMax ) return;

            int numberValue = m_currentValue + 1;
            m_numberInput.SetTextWithoutNotify(numberValue.ToString());
            ConfirmNumber(numberValue);
        }

        private void OnMinusButtonClicked()
        {
            int legalMin = LegalMinValue;
            if ( m_currentValue == legalMin ) return;

            int numberValue = m_currentValue - 1;
            m_numberInput.SetTextWithoutNotify(numberValue.ToString());
            ConfirmNumber(numberValue);
        }

        /// <summary>
        /// Empty input submits the minimum, and anything else is clamped; for example, range 1..10
        /// with "25" confirms 10. The displayed text is rewritten to the clamped number.
        /// </summary>
        private void OnNumberSubmited(string str)
        {
            int legalMin = LegalMinValue;
            int legalMax = LegalMaxValue;
            int numberValue = string.IsNullOrEmpty(str) ? legalMin : Mathf.Clamp(int.Parse(str), legalMin, legalMax);
            m_numberInput.textComponent.text = numberValue.ToString(); // remove trailing zero

            ConfirmNumber(numberValue);
        }

        /// <summary>
        /// Runs on every keystroke and only corrects the text. Empty text becomes the minimum with
        /// the caret moved to the end, and an in-range number is kept. An out-of-range number is
        /// clamped; for example, range 0..50 with "75" becomes "50". It never confirms.
        /// </summary>
        private void OnInputTextChanged(string nextText)
        {
            var minValue = LegalMinValue;
            if ( string.IsNullOrEmpty( nextText ) )
            {
                m_numberInput.SetTextWithoutNotify( minValue.ToString() );
                m_numberInput.MoveToEndOfLine( false, false );
                return;
            }

            int maxValue = LegalMaxValue;
            if ( int.TryParse(nextText, out var nextValue) )
            {
                if (nextValue >= minValue && nextValue <= maxValue)
                {
                    m_numberInput.MoveToEndOfLine(false, false);
                    return;
                }
                nextValue = Mathf.Clamp(nextValue, minValue, maxValue);
            }
            m_numberInput.SetTextWithoutNotify(nextValue.ToString());

        }

        /// <summary>
        /// Single commit point: it updates the current and last confirmed values, notifies
        /// listeners, refreshes the buttons and drops focus from the field.
        /// </summary>
        private void ConfirmNumber(int numberValue)
        {
            m_currentValue = numberValue;
            m_lastConfirmedValue = m_currentValue;
            OnNumberConfirm?.Invoke(m_currentValue);

            UpdateButtonStates();
            m_numberInput.OnDeselect(null);
        }

        /// <summary>
        /// Reverts the field to the last confirmed value. m_currentValue is left alone because
        /// typing never changed it.
        /// </summary>
        private void CancelNumber()
        {
            m_numberInput.SetTextWithoutNotify(m_lastConfirmedValue.ToString());

            UpdateButtonStates();
            m_numberInput.OnDeselect(null);
        }

        /// <summary>
        /// Acts only while the field is being edited. A click inside this component's rect is
        /// ignored, and any other click discards the typed text.
        /// </summary>
        private void OnUIMouseClicked(InputAction.CallbackContext obj)
        {
            if ( !m_numberInput.isFocused ) return;

            var uiPosition = InputManager.MousePosition;

            if ( RectTransformUtility.RectangleContainsScreenPoint(transform as RectTransform, uiPosition, MonoSingleton<UIManager>.Instance.UICamera) )
            {
                return;
            }
            CancelNumber();
        }

        /// <summary>
        /// Plus and max share one enabled state, and minus and min share another. A pair counts as
        /// enabled if either button is, and it is rewritten only when that disagrees with the rule.
        /// For example, current equal to the maximum disables plus and max.
        /// </summary>
        private void UpdateButtonStates()
        {
            bool canPlus = m_currentValue < LegalMaxValue;
            bool canMinus = m_currentValue > LegalMinValue;

            var isPlusInter = (m_plusButton.Interactable || m_maxButton.Interactable);
            var isMinusInter = (m_minusButton.Interactable || m_minButton.Interactable);

            if (isPlusInter && !canPlus)
            {
                m_plusButton.Interactable = m_maxButton.Interactable = false;
            }
            else if (!isPlusInter && canPlus)
            {
                m_plusButton.Interactable = m_maxButton.Interactable = true;
            }

            if (isMinusInter && !canMinus)
            {
                m_minusButton.Interactable = m_minButton.Interactable = false;
            }
            else if (!isMinusInter && canMinus)
            {
                m_minusButton.Interactable = m_minButton.Interactable = true;
            }
        }
    }
}
