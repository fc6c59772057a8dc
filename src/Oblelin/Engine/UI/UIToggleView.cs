/*
 * Base component that links an OblelinToggle to a UIEventDispatcher. Awake takes the toggle and
 * dispatcher from this GameObject when they are unassigned, then subscribes OnValueChanged, which
 * subclasses override; OnDestroy removes that subscription. Execution order -10 makes its Awake
 * run before scripts with the default order.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [DefaultExecutionOrder( -10 )]
    [RequireComponent( typeof( OblelinToggle ) )]
    public class UIToggleView : MonoBehaviour, IUIEventProvider
    {
        public OblelinToggle Toggle => m_toggle;

        [SerializeField]
        private OblelinToggle m_toggle;

        [SerializeField]
        protected UIEventDispatcher m_dispatcher;

        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

        protected virtual void Awake()
        {
            if ( m_toggle == null )
            {
                m_toggle = GetComponent<OblelinToggle>();
            }

            m_toggle.OnValueChanged.AddListener( OnValueChanged );

            // Falls back to the dispatcher on this GameObject, which may be null, when none is
            // assigned in the inspector.
            if ( m_dispatcher == null )
            {
                m_dispatcher = GetComponent<UIEventDispatcher>();
            }
        }

        protected virtual void OnDestroy()
        {
            // Relies on m_toggle having been set in Awake; this removes the listener added there.
            m_toggle.OnValueChanged.RemoveListener( OnValueChanged );
        }

        protected virtual void Reset()
        {
            m_toggle = GetComponent<OblelinToggle>();
        }

        /// <summary>
        /// Empty hook that subclasses override to react when the toggle's value changes.
        /// </summary>
        protected virtual void OnValueChanged( bool isOn ) { }
    }
}
