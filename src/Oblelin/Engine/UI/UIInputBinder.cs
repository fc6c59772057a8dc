/*
 * Ties a configured input action to this GameObject's submit handler and shows the action's
 * binding on a text label. On enable, the binder resolves the binding reference, binds to its
 * action and forwards it to the control tip if one is set. It does this again when the
 * input-updated event fires, a keyboard's configuration changes or the bound action changes. While
 * TriggerAction is on, each performed callback sends a submit to the ISubmitHandler on the same
 * GameObject. BindAction can also be called directly, or through the static helpers that add the
 * component when it is missing.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Input;
using Oblelin.Game.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace Oblelin.Engine.UI
{
    public class UIInputBinder : MonoBehaviour
    {
        /// <summary>
        /// Used as a format string with the binding text as {0}. When empty, the binding text is
        /// shown alone; when no action is bound, the prefix is shown as written.
        /// </summary>
        [SerializeField]
        [Tooltip( "a sting with {0} or an empty string" )]
        private string m_stringContentPrefix = "";
        [SerializeField]
        private TMP_Text m_text;
        [SerializeField]
        private bool m_triggerAction = true;
        [SerializeField]
        private OblelinInputBindingReference m_inputBinding;

        [SerializeField]
        private ControlTipUI m_controlTip;

        /// <summary>
        /// Resolved in OnEnable and may be null, in which case OnAction does nothing.
        /// </summary>
        private ISubmitHandler m_target;

        private InputAction m_action;

        public bool TriggerAction
        {
            get => m_triggerAction;
            set
            {
                // Always unsubscribes first, so setting true twice never subscribes twice. With no
                // bound action only the flag changes, and BindAction applies it later.
                if ( m_action != null )
                {
                    m_action.performed -= OnAction;
                    if ( value )
                        m_action.performed += OnAction;
                }
                m_triggerAction         = value;
            }
        }


        private void OnEnable()
        {
            m_target = GetComponent<ISubmitHandler>();

            Refresh();

            InputSystem.onDeviceChange += OnDeviceChanged;
            InputSystem.onActionChange += OnActionChanged;
            EventBus.AddListener( InputEvents.INPUT_UPDATED, OnInputUpdated );
        }

        private void OnDisable()
        {
            // Dropping the performed subscription means a disabled binder no longer submits.
            ReleaseAction();

            InputSystem.onDeviceChange -= OnDeviceChanged;
            InputSystem.onActionChange -= OnActionChanged;
            EventBus.RemoveListener( InputEvents.INPUT_UPDATED, OnInputUpdated );
        }

        private void OnInputUpdated()
        {
            Refresh();
        }

        private void Refresh()
        {
            // If the binding cannot be resolved, the current action stays bound and the text is
            // left as it is.
            if ( m_inputBinding.TryGet( out var binding ) )
            {
                BindAction( binding.Action );

                if ( m_controlTip )
                {
                    m_controlTip.SetInputBinding( binding.Action );
                }
            }
        }

        private void OnDeviceChanged( InputDevice device, InputDeviceChange change )
        {
            // why this: "Note that singular Keyboard devices currently do not geo through this callback but will trigger onActionChange instead." 
            // https://docs.unity3d.com/Packages/com.unity.inputsystem@1.5/api/UnityEngine.InputSystem.html#UnityEngine_InputSystem_InputSystem_onDeviceChange
            if ( device is Keyboard && change == InputDeviceChange.ConfigurationChanged )
            {
                Refresh();
            }
        }

        /// <summary>
        /// Refreshes only for changes to the action currently bound; changes to other actions are
        /// ignored.
        /// </summary>
        private void OnActionChanged( object actionObject, InputActionChange change )
        {
            var action = actionObject as InputAction;
            if ( action != null && action == m_action )
            {
                Refresh();
            }
        }


        private void ReleaseAction()
        {
            if ( m_action != null )
            {
                m_action.performed -= OnAction;
                m_action           =  null;
            }
        }

        public void BindAction( InputAction action )
        {
            // The old action is released first, so a rebind never leaves the previous action's
            // callback subscribed.
            ReleaseAction();
            m_action = action;
            if ( action == null )
            {
                if ( m_text )
                {
                    if ( string.IsNullOrEmpty( m_stringContentPrefix ) )
                        m_text.text = string.Empty;
                    else
                        m_text.text = m_stringContentPrefix;
                }

                return;
            }

            if ( m_triggerAction )
                m_action.performed += OnAction;

            if ( m_text )
            {
                // Example: prefix "Press {0}" with a binding display string "Space" gives "Press
                // Space". Interactions are left out of the display string.
                if ( string.IsNullOrEmpty( m_stringContentPrefix ) )
                    m_text.text =
                        action.GetBindingDisplayString( InputBinding.DisplayStringOptions.DontIncludeInteractions );
                else
                    m_text.text =
                        string.Format( m_stringContentPrefix,
                                       action.GetBindingDisplayString( InputBinding.DisplayStringOptions
                                          .DontIncludeInteractions ) );
            }
        }

        private void OnAction( InputAction.CallbackContext context )
        {
            // Submits with a new BaseEventData for the current EventSystem; the callback context
            // is ignored.
            m_target?.OnSubmit( new BaseEventData( EventSystem.current ) );
        }

        public static UIInputBinder GetOrAdd( GameObject target )
        {
            // Reuses an existing binder, so repeated calls never add a second component.
            var binder = target.GetComponent<UIInputBinder>();
            if ( !binder )
            {
                binder = target.AddComponent<UIInputBinder>();
            }

            return binder;
        }

        public static UIInputBinder GetOrAdd<TComponent>( TComponent component ) where TComponent : Component
        {
            return GetOrAdd( component.gameObject );
        }

        public static void BindAction<TComponent>( TComponent component, InputAction action )
            where TComponent : Component
        {
            var binder = GetOrAdd( component.gameObject );
            binder.BindAction( action );
        }
    }
}
