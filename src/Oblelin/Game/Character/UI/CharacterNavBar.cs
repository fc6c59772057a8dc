/*
 * Turns the character screen's tab toggles into CharacterTab callbacks and shows the Attributes
 * tab only for player configs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.Character.UI
{
    public class CharacterNavBar : MonoBehaviour
    {
        [SerializeField] private Toggle m_overviewToggle;
        [SerializeField] private Toggle m_attributeToggle;
        private Action<CharacterTab> m_onTabChange;

        public void SetDefaultTab()
        {
            // SetIsOnWithoutNotify turns the Overview toggle on without raising the change
            // callback, so no tab change is reported.
            m_overviewToggle.SetIsOnWithoutNotify(true);
        }

        public void Setup(CharacterEntityConfig config, Action<CharacterTab> onTabChange)
        {
            m_onTabChange = onTabChange;
            // The Attributes toggle is only shown when the config is a PlayerEntityConfig.
            m_attributeToggle.gameObject.SetActive(config is PlayerEntityConfig);
        }

        public void OnOverviewValueChange(bool isOn)
        {
            // A toggle also raises this when it turns off; only the toggle turning on reports its
            // tab.
            if (isOn)
                m_onTabChange?.Invoke(CharacterTab.Overview);
        }

        public void OnEquipmentValueChange(bool isOn)
        {
            if (isOn)
                m_onTabChange?.Invoke(CharacterTab.Equipment);
        }

        public void OnSkillValueChange(bool isOn)
        {
            if (isOn)
                m_onTabChange?.Invoke(CharacterTab.Skills);
        }

        public void OnAttributeValueChange(bool isOn)
        {
            if (isOn)
                m_onTabChange?.Invoke(CharacterTab.Attributes);
        }
    }
}
