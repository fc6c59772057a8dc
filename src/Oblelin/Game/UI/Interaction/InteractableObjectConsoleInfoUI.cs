/*
 * Shows which building console an interactable belongs to, with the name and icon taken from the
 * global UI config, and sets the Disabled state whenever the object cannot be used.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Interactions;
using Oblelin.Game.Production;
using Oblelin.Game.Research;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI.Interaction
{
    public class InteractableObjectConsoleInfoUI : UIWidget, IUICustomEventProvider
    {
        [SerializeField] private TMP_Text m_consoleTypeText;
        [SerializeField] private Image m_consoleTypeIcon;

        private InteractableObject m_interactable;

        #region Events

        private enum State
        {
            Disabled = UIEventMask.State_01
        }

        public System.Type AdditionalEvents => typeof(State);

        #endregion

        public void Setup(InteractableObject interactable)
        {
            m_interactable = interactable;

            bool isInteractable = interactable.IsInteractable && interactable.CanExecute;
            // Disabled is the inverse of the object being both interactable and able to execute.
            m_dispatcher.Dispatch(UIEventMask.State_01, !isInteractable, true);

            // Name and icon are looked up only in Setup; LateUpdate refreshes just the disabled
            // state.
            m_consoleTypeText.text = SingletonScriptableObject<GlobalUIConfig>.Instance.GetBuildingConsoleName(interactable.BuildingConsoleType);
            m_consoleTypeIcon.sprite = SingletonScriptableObject<GlobalUIConfig>.Instance.GetBuildingConsoleIcon(interactable.BuildingConsoleType);
        }

        /// <summary>
        /// Needs Setup to have run first, since m_interactable is read without a null check.
        /// </summary>
        private void LateUpdate()
        {
            bool isInteractable = m_interactable.IsInteractable && m_interactable.CanExecute;
            m_dispatcher.Dispatch(UIEventMask.State_01, !isInteractable, true);
        }
    }
}
