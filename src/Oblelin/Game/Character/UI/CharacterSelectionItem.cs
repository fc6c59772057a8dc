/*
 * Shows one character's portrait as a selection button and raises OnSelected with that entity when
 * the button is clicked. The click listener and interactability are set when an entity is bound
 * and removed when it is released.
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
    public class CharacterSelectionItem : DataReceiver<Entity>
    {
        [SerializeField] private Image m_characterIcon;
        [SerializeField] private OblelinSelectionButton m_selectionButton;
        
        public event Action<Entity> OnSelected;
        
        public void SetSelected(bool value, bool instant = false)
        {
            m_selectionButton.SetSelected(value, instant);
        }

        protected override void OnDataSet(Entity data)
        {
            // If the entity no longer exists, the receiver is cleared with no animation and no
            // click listener is attached.
            if (!ECS.Exists(Data))
            {
                Clear(false, AnimationFactory.None);
                return;
            }

            m_selectionButton.OnClick.AddListener(OnElementSelected);
            m_selectionButton.Interactable = true;
            
            // The portrait comes from the CharacterPortraitManager singleton for the bound entity.
            m_characterIcon.sprite = MonoSingleton<CharacterPortraitManager>.Instance.GetPortrait(data);
        }

        protected override void OnDataRelease(Entity data)
        {
            m_selectionButton.OnClick.RemoveListener(OnElementSelected);
            m_selectionButton.Interactable = false;
        }

        private void OnElementSelected()
        {
            // Clicks are forwarded only while the button component is enabled.
            if (m_selectionButton.enabled)
                OnSelected?.Invoke(Data);
        }
    }
}
