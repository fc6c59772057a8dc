/*
 * One settings row for a rebindable input. It shows the input's title and current key, starts an
 * interactive rebind when its button is clicked, and mirrors the binding's state as custom flags
 * on its linked dispatcher. Those flags are overridden, illegal, and rebinding in progress. While
 * enabled, the row refreshes on global input events: INPUT_REBOUND only when it names this row's
 * binding guid, and INPUT_UPDATED or INPUT_RESET for any change. Rebinds go through
 * InputRebindUIHelper, and the row learns their outcome through its cancel/complete callbacks and
 * the rebound event.
 */
namespace Oblelin.Game.UI
{
    using Oblelin.Engine.Events;
    using Oblelin.Engine.UI;
    using I2.Loc;
    using System;
    using Oblelin.Game.Input;
    using UnityEngine;

    public class InputRebindOptionUI : MonoBehaviour, ISetupable<OblelinInput>, IGenericSetupable, IUICustomEventProvider, IUIEventProvider
    {
        /// <summary>
        /// Bit flags 1 &lt;&lt; 21 through 1 &lt;&lt; 23, cast to UIEventMask when dispatched.
        /// </summary>
        public enum AdditionalUIState 
        {
            IsOverridden = 1 << 21,
            RebindingIllegal = 1 << 22,
            IsRebinding = 1 << 23
        }
        
        public Type AdditionalEvents => _additionalEvents;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;
        /// <summary>
        /// The enum type is looked up once and shared by every row.
        /// </summary>
        private static readonly Type _additionalEvents = typeof(AdditionalUIState);

        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private OblelinSelectionButton m_oblelinSelectionButton;
        [SerializeField] private TextTarget m_optionTitle;
        [SerializeField] private TextTarget m_buttonLabel;

        /// <summary>
        /// Binding shown by this row; Bind sets it, and every refresh handler reads it.
        /// </summary>
        private OblelinInputBinding m_binding;
        
        #region Interface Impl.

        public void Setup(OblelinInput data)
        {
            // The raw term of the localized name is passed to the title.
            m_optionTitle.Set(data.Name.mTerm);
            if (data.Reference.TryGet(out var binding))
            {
                Bind(binding);
            }
            // The row's illegal flag follows the stored binding's status, as on a rebound.
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.RebindingIllegal, !InputManager.IsRebindingLegal(m_binding.Guid));
        }
        
        #endregion


        #region Events Handling

        /// <summary>
        /// Re-reads the same binding after a global update or reset so the label and flags pick up
        /// its new key and status.
        /// </summary>
        private void OnEventReset()
        {
            Bind(m_binding);
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.RebindingIllegal, !InputManager.IsRebindingLegal(m_binding.Guid));
        }
        
        private void OnInputRebound(InputEvents.InputReboundPair inputReboundPair)
        {
            // Ignores rebinds of other inputs.
            if (m_binding.Guid == inputReboundPair.OblelinInputBindingGuid)
            {
                Bind(m_binding);
                m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.RebindingIllegal, !InputManager.IsRebindingLegal(inputReboundPair.OblelinInputBindingGuid));
            }
        }
        
        #endregion

        /// <summary>
        /// Uppercases the binding's text for the label. It always re-enables the button and clears
        /// IsRebinding, so a refresh also ends a rebinding display.
        /// </summary>
        private void Bind(OblelinInputBinding input)
        {
            m_binding = input;
            
            SetKeyText(m_binding.ToString().ToUpper());
            
            var isOverridden = InputManager.IsNewBindingOverridden(input.Guid);
            
            //Access Key Button Comp
            m_oblelinSelectionButton.Interactable = true;

            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.IsOverridden, isOverridden);
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.IsRebinding, false);

            var rebindingLegal = InputManager.IsRebindingLegal(input.Guid);
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.RebindingIllegal, !rebindingLegal);
        }

        private void SetKeyText(string text) => m_buttonLabel.Set(text);

        /// <summary>
        /// The button stays locked and IsRebinding stays raised until the helper calls back with
        /// cancel or complete.
        /// </summary>
        private void Rebind()
        {
            m_oblelinSelectionButton.Interactable = false;
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.IsRebinding, true);
            InputRebindUIHelper.PerformRebind(m_binding, OnRebindCanceled, OnRebindComplete);
        }

        private void OnRebindCanceled(UnityEngine.InputSystem.InputActionRebindingExtensions.RebindingOperation operation)
        {
            m_oblelinSelectionButton.Interactable = true;
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.IsRebinding, false);
        }

        /// <summary>
        /// The key label is not touched here; it refreshes through OnInputRebound when the helper
        /// dispatches INPUT_REBOUND.
        /// </summary>
        private void OnRebindComplete(UnityEngine.InputSystem.InputActionRebindingExtensions.RebindingOperation operation)
        {
            m_oblelinSelectionButton.Interactable = true;
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.IsRebinding, false);
        }

        /// <summary>
        /// Mirrors OnEnable so a disabled row receives no global input events.
        /// </summary>
        private void OnDisable()
        {
            EventBus.RemoveListener<InputEvents.InputReboundPair>(InputEvents.INPUT_REBOUND, OnInputRebound);
            EventBus.RemoveListener(InputEvents.INPUT_UPDATED, OnEventReset);
            EventBus.RemoveListener(InputEvents.INPUT_RESET, OnEventReset);
            m_oblelinSelectionButton.OnClick.RemoveListener(Rebind);
        }

        private void OnEnable()
        {
            //UIEvent Listener
            m_oblelinSelectionButton.OnClick.AddListener(Rebind);

            //EventBus Listener
            EventBus.AddListener<InputEvents.InputReboundPair>(InputEvents.INPUT_REBOUND, OnInputRebound);
            EventBus.AddListener(InputEvents.INPUT_UPDATED, OnEventReset);
            EventBus.AddListener(InputEvents.INPUT_RESET, OnEventReset);

        }
    }
}
