/*
 * One volume slider row. The slider works in a 0 to 1 ratio while the setting uses 0 to 100: a
 * stored 75 shows as 0.75, and dragging to 0.4 writes 40. Every value change writes the setting
 * live, and the save callback runs only when a drag ends. Reset restores the value and re-reads it
 * afterwards.
 */
using System;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Settings;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ValueSliderOptionUI : MonoBehaviour, IResettable
    {
        #region Serialized Fields
        [SerializeField] SettingsOptionTitleUI m_titleUI;
        [SerializeField] OblelinCustomSlider m_valueSlider;
        #endregion


        #region Private Fields
        private Func<float> m_tryGetSavedValueAction;
        private Action<float> m_setValueAction;
        private Action m_resetAction;
        private Action m_saveAction;
        #endregion


        #region UnityCallbacks
        private void OnEnable()
        {
            m_valueSlider.OnValueChanged.AddListener(OnSliderValueChange);
            m_valueSlider.OnEndDragEvent += OnSliderEndDrag;

        }

        private void OnDisable()
        {
            m_valueSlider.OnEndDragEvent -= OnSliderEndDrag;
            m_valueSlider.OnValueChanged.RemoveListener(OnSliderValueChange);
        }
        #endregion


        #region Value Slider
        private void OnSliderValueChange(float sliderRatio)
        {
            // Converts the slider ratio to the 0 to 100 scale; the null check covers rows whose
            // key has no delegates.
            m_setValueAction?.Invoke(sliderRatio * 100f);
        }
        #endregion



        /// <summary>
        /// Placing the slider without notify keeps setup from calling the setter with the value
        /// just read.
        /// </summary>
        public void Setup(OptionKey key, Action saveAction)
        {
            m_titleUI.Setup(key);
            var data = SettingsOptionHelper.GetSliderOptionData(key);
            (m_tryGetSavedValueAction, m_setValueAction, m_resetAction) = (data.TryGetSavedValueFunc, data.SetValueAction, data.ResetValueAction);

            float value = 0f;
            if (m_tryGetSavedValueAction != null)
            {
                 value = m_tryGetSavedValueAction();
            }

            m_valueSlider.SetValueWithoutNotify(0.01f * value);
            this.m_saveAction = saveAction;
        }

        private void OnSliderEndDrag()
        {
            m_saveAction?.Invoke();
        }

        /// <summary>
        /// Runs the reset delegate, then moves the slider to the restored value without triggering
        /// a write.
        /// </summary>
        public void Reset()
        {
            m_resetAction?.Invoke();
            RefreshValue();
        }

        private async void RefreshValue()
        {
            // Reads the restored value only after Task.Yield, in a later continuation than the
            // reset call.
            await Task.Yield();
            if (m_tryGetSavedValueAction != null)
            {
                m_valueSlider.SetValueWithoutNotify(0.01f * m_tryGetSavedValueAction());
            }
        }
    }
}
