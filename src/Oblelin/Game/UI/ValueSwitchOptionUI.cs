/*
 * A left/right selector row that steps through a fixed list of values. Setup wraps the values in a
 * SelectionList whose callback passes the chosen value to the caller and updates the label.
 * Selection changes keep the current index and disable each arrow at its end of the list.
 * Subscription to the list follows the enabled state and is redone whenever Setup replaces the
 * list.
 */
using System;
using System.Collections;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Localization;
using Oblelin.Game.Settings;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class ValueSwitchOptionUI : MonoBehaviour
    {
        [SerializeField] SettingsOptionTitleUI m_titleUI;
        [SerializeField] Button m_leftButton;
        [SerializeField] Button m_rightButton;
        [SerializeField] TextTarget m_valueLabel;

        /// <summary>
        /// Mirrors the selected index from OnSelectionChanged, and the arrow buttons step from it.
        /// </summary>
        private int m_current;
        private ISelectionList m_list;

        private void Bind()
        {
            if (m_list == null)
                return;

            // Removed first, so a Setup made while disabled and the OnEnable after it subscribe
            // once.
            m_list.OnSelect -= OnSelectionChanged;
            m_list.OnSelect += OnSelectionChanged;
        }

        private void UnBind()
        {
            if (m_list == null)
                return;

            m_list.OnSelect -= OnSelectionChanged;
        }

        private void OnEnable()
        {
            m_leftButton.onClick.AddListener(OnLeftButtonClicked);
            m_rightButton.onClick.AddListener(OnRightButtonClicked);
            Bind();
        }

        private void OnDisable()
        {
            UnBind();
            m_leftButton.onClick.RemoveListener(OnLeftButtonClicked);
            m_rightButton.onClick.RemoveListener(OnRightButtonClicked);
        }

        /// <summary>
        /// With three values, index 0 disables Left and index 2 disables Right; with one value,
        /// both are disabled.
        /// </summary>
        private void OnSelectionChanged(int index, bool instant)
        {
            m_current = index;
            m_leftButton.interactable = m_current > 0;
            m_rightButton.interactable = m_current < m_list.Count - 1;
        }

        public void Setup<TElement>(OptionKey key, System.Collections.IEnumerable list, Action<TElement> onSelect, Func<TElement> getDefaultValue)
        {
            m_titleUI.Setup(key);

            // Unsubscribes from the old list before replacing it, so a reused row stops reacting
            // to the previous list.
            UnBind();
            var selectionList = new SelectionList<TElement>(list.Cast<TElement>(), (selected, instant) =>
            {
                onSelect(selected);
                m_valueLabel.Set(GetName(selected));

            });
            m_list = selectionList;
            Bind();

            var currentIndex = 0;
            if(getDefaultValue != null)
            {
                var defaultValue = getDefaultValue();
                currentIndex = list.Cast<TElement>().IndexOf(defaultValue);
                // Clamp keeps the index within 0 to Count-1, so a value given as -1 becomes 0. For
                // an empty list the Count check below skips selection.
                currentIndex = Mathf.Clamp(currentIndex, 0, selectionList.Count - 1);
            }

            if(selectionList.Count > 0 && currentIndex < selectionList.Count)
                this.Set(currentIndex, true);
        }

        public string GetName<TElement>(TElement value)
        {
            // Builds a key from the upper-cased value text, such as one ending in WINDOWED for
            // FullScreenMode.Windowed. If that entry is empty, the plain ToString text is shown
            // instead.
            var localizedString = (LocalizedString)($"Settings/settings_optionValue_{value.ToString().ToUpper()}");

            if (!string.IsNullOrEmpty(localizedString.GetRawString()))
            {
                return localizedString.GetRawString();
            }

            return value.ToString();
        }

        public void Set(int index, bool instant = false)
        {
            m_list.Select(index, instant);
        }

        private void OnLeftButtonClicked()
        {
            // Clamped at 0, so pressing Left on the first item selects it again without moving.
            m_current = Math.Max(m_current - 1, 0);
            m_list.Select(m_current, false);
        }

        private void OnRightButtonClicked()
        {
            m_current = Math.Min(m_current + 1, m_list.Count - 1);
            m_list.Select(m_current, false);
        }
    }
}
