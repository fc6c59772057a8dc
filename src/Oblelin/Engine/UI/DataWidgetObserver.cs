/*
 * Mirrors a DataWidget's empty state into a UIEventDispatcher's IsEmpty event. On enable it
 * subscribes and sets the state instantly. Later changes are dispatched with the caller's instant
 * flag, and each dispatch task is added to the caller's animation process.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class DataWidgetObserver : MonoBehaviour, IUIBuiltinEventProvider, IValidable
    {
        [SerializeField]
        private UIEventDispatcher m_dispatcher = null;
        [SerializeField]
        private DataWidget m_dataHolder = null;

        public UIEvent BuiltInEvents => UIEvent.IsEmpty;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        void OnEnable()
        {
            m_dataHolder.RegisterDataChange(OnDataStateChanged);
            // The initial state is applied instantly and outside any animation process.
            m_dispatcher.Dispatch(UIEvent.IsEmpty, !m_dataHolder.HasData, true);
        }

        void OnDisable()
        {
            m_dataHolder.ReleaseDataChange(OnDataStateChanged);
        }

        private void OnDataStateChanged(bool instant, IAnimationProcess process)
        {
            process.Add(m_dispatcher.Dispatch(UIEvent.IsEmpty, !m_dataHolder.HasData, instant));
        }

        public bool IsValid()
            => m_dispatcher != null && m_dataHolder != null;
    }
}
