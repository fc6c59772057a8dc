/*
 * Shows one preset as a portrait button. Setup stores the config, loads its portrait and clears
 * the Selected state. A click passes the preset to the callback given to SetOnClick, then marks
 * the button Selected. ResetSelection clears the state again.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class CharacterCustomizationPresetItemUI : UIButtonView, ISetupable<CharacterCustomizationPresetConfig>, IUIBuiltinEventProvider
    {
        [SerializeField] private Image m_portrait;
        
        private CharacterCustomizationPresetConfig m_data;
        private Action<CharacterCustomizationPreset> m_onSelect;

        public UIEvent BuiltInEvents => UIEvent.Selected;

        public void Setup(CharacterCustomizationPresetConfig data)
        {
            m_data = data;
            m_portrait.sprite = CharacterPortraitManager.Instance.GetPortrait(data);
            m_dispatcher.Dispatch(UIEvent.Selected, false, true);
        }

        public void SetOnClick(Action<CharacterCustomizationPreset> onSelect) => m_onSelect = onSelect;

        protected override void OnClicked()
        {
            // A null-conditional call, so a click before SetOnClick still marks the button
            // selected.
            m_onSelect?.Invoke(m_data.Get());
            m_dispatcher.Dispatch(UIEvent.Selected, true);
        }

        public void ResetSelection()
        {
            m_dispatcher.Dispatch(UIEvent.Selected, false);
        }
    }
}
