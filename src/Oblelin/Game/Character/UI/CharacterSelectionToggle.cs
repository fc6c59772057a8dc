/*
 * Shows one character's portrait on a toggle and raises OnToggleSelectedOn with the bound entity
 * when the toggle turns on. SetEmpty hides the icon and locks the toggle for an unused slot, and
 * binding an entity reverses both.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.Character.UI
{
    public class CharacterSelectionToggle : DataReceiver<Entity>
    {
        [SerializeField] private Image m_characterIcon;
        [SerializeField] private OblelinToggle m_toggle;
        
        public event Action<Entity> OnToggleSelectedOn;

        public void SetEmpty()
        {
            m_characterIcon.enabled = false;
            m_toggle.Interactable = false;
        }

        public void Select(bool selected)
        {
            // The notifying setter raises OnValueChanged, so selecting with true also raises
            // OnToggleSelectedOn.
            m_toggle.SetValueWithNotify(selected);
        }
        
        protected override void OnDataSet(Entity data)
        {
            m_toggle.Interactable = true;
            m_characterIcon.enabled = true;
            
            // Binding an entity undoes SetEmpty before the portrait is loaded from the
            // CharacterPortraitManager singleton.
            m_characterIcon.sprite = MonoSingleton<CharacterPortraitManager>.Instance.GetPortrait(data);
        }

        protected override void OnDataRelease(Entity data)
        {
        }
        
        private void OnEnable()
        {
            m_toggle.OnValueChanged.AddListener(OnValueChanged);
        }

        private void OnDisable()
        {
            // This removes every listener on the toggle's value event; OnEnable adds this widget's
            // handler back.
            m_toggle.OnValueChanged.RemoveAllListeners();
        }

        private void OnValueChanged(bool isOn)
        {
            // Turning the toggle off raises nothing.
            if (isOn)
                OnToggleSelectedOn?.Invoke(Data);
        }
    }
}
