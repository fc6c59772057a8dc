/*
 * Drives an on/off state by dispatching the On event through the linked dispatcher, instantly or
 * animated.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(UIEventDispatcher))]
    public class Switch : MonoBehaviour, IUIBuiltinEventProvider
    {
        [SerializeField]
        private UIEventDispatcher m_dispatcher;

        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;
        public UIEvent BuiltInEvents => UIEvent.On;

        public void SetState(bool state, bool instant = false)
        {
            m_dispatcher.Dispatch(UIEvent.On, state, instant);
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset. It fills the
        /// dispatcher from the same object.
        /// </summary>
        private void Reset()
        {
            m_dispatcher = GetComponent<UIEventDispatcher>();
        }
    }
}
