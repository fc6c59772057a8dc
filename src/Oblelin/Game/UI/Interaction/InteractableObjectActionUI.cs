/*
 * Shows the interact prompt for the current interactable object. When the object can be used, the
 * prompt shows the action name with a control tip; when it cannot, it shows the name with a lock
 * or inactive icon. Setup stores the object, and LateUpdate keeps the display in step every frame.
 * Input and interaction events drive the pressed and active dispatcher states.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using Oblelin.Game.Interactions;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Oblelin.Game.UI.Interaction
{
    public class InteractableObjectActionUI : UIWidget, IUICustomEventProvider
    {
        public InteractableObject CurrentInteractableObject { get; private set; }

        [SerializeField] private ControlTipUI m_controlTipUI;
        [SerializeField] private GameObject m_interactableGroup;
        [SerializeField] private TMP_Text m_actionName;

        [SerializeField] private GameObject m_uninteractableGroup;
        [SerializeField] private TMP_Text m_UninteractableText;
        [SerializeField] private Image m_lockIcon;
        [SerializeField] private Image m_inactiveIcon;

        #region Events

        /// <summary>
        /// Names the three dispatcher state slots this widget uses, exposed through
        /// AdditionalEvents: pressed, interaction running and interactable.
        /// </summary>
        private enum State
        {
            InteractPressed = UIEventMask.State_01,
            InteractableActive = UIEventMask.State_02,
            Interactable = UIEventMask.State_03
        }

        public System.Type AdditionalEvents => typeof(State);

        #endregion

        /// <summary>
        /// Null means nothing has been shown yet, which forces the first refresh to set up the
        /// groups and text.
        /// </summary>
        private bool? m_isInteractable = null;

        /// <summary>
        /// Must run before the first LateUpdate, since the refresh reads CurrentInteractableObject
        /// without a null check.
        /// </summary>
        public void Setup(InteractableObject interactable)
        {
            m_controlTipUI.SetInputBinding(InputManager.General.Interact);
            // Clears the pressed state for the new object.
            m_dispatcher.Dispatch(UIEventMask.State_01, false, true);

            CurrentInteractableObject = interactable;
            RefreshInteractableState();
        }

        private void LateUpdate()
        {
            RefreshInteractableState();
        }

        private void RefreshInteractableState()
        {
            // The object is usable only when it is both interactable and able to execute.
            bool isInteractable = CurrentInteractableObject.IsInteractable && CurrentInteractableObject.CanExecute;
            // The interactable state is sent every frame, while the groups and text below change
            // only when the value flips.
            m_dispatcher.Dispatch(UIEventMask.State_03, isInteractable);

            if (!m_isInteractable.HasValue || m_isInteractable.Value != isInteractable)
            {
                m_isInteractable = isInteractable;

                // Group to show/hide
                m_interactableGroup.SetActive(isInteractable);
                m_uninteractableGroup.SetActive(!isInteractable);

                // A null or empty action name is shown as the literal placeholder.
                string actionName = string.IsNullOrEmpty(CurrentInteractableObject.ActionName) ? "[NULL]" : CurrentInteractableObject.ActionName;

                if (isInteractable)
                {
                    m_actionName.text = actionName;
                }
                else
                {
                    // Console interactions show the inactive icon; every other interaction type
                    // shows the lock icon.
                    bool isConsole = CurrentInteractableObject.InteractionType == InteractionType.Console;

                    m_lockIcon.enabled = !isConsole;
                    m_inactiveIcon.enabled = isConsole;

                    m_UninteractableText.text = actionName;
                }  
            }
        }

        #region Dispatcher

        private void OnEnable()
        {
            InputManager.General.Interact.performed += OnInteract;

            // Dispatched from InteractionInputHandler
            EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, OnInteractStarted);
            EventBus.AddListener<InteractableObject>(InteractionEvents.ON_INTERACT_FINISHED, OnInteractFinished);
        }

        /// <summary>
        /// Resetting the cached value makes the first refresh after re-enabling rebuild the groups;
        /// the pressed and active states are cleared as well.
        /// </summary>
        private void OnDisable()
        {
            m_isInteractable = null;

            m_dispatcher.Dispatch(UIEventMask.State_01, false);
            m_dispatcher.Dispatch(UIEventMask.State_02, false);

            InputManager.General.Interact.performed -= OnInteract;

            EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACT_STARTED, OnInteractStarted);
            EventBus.RemoveListener<InteractableObject>(InteractionEvents.ON_INTERACT_FINISHED, OnInteractFinished);
        }

        private void OnInteract(InputAction.CallbackContext context)
        {
            // This is for preview - In gameplay the keypress is handled by the InteractableObjectContainer
            if (context.performed)
            {
                // HACK: Apply a frame delay to prevent the button press being ignored from an immediate key-up action
                m_dispatcher.Dispatch(UIEventMask.State_01, true).UnityContinueWith(() => m_dispatcher.Dispatch(UIEventMask.State_01, false));
            }
            else if (context.canceled)
            {
                // Releasing the key clears the pressed state straight away.
                m_dispatcher.Dispatch(UIEventMask.State_01, false);
            }
        }

        /// <summary>
        /// The active state follows the start and finish events of any interactable, not only the
        /// current one.
        /// </summary>
        private void OnInteractStarted(InteractableObject interactable)
        {
            m_dispatcher.Dispatch(UIEventMask.State_02, true);
        }

        private void OnInteractFinished(InteractableObject interactable)
        {
            m_dispatcher.Dispatch(UIEventMask.State_02, false);
        }

        #endregion
    }
}
