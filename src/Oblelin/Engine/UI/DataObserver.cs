/*
 * Mirrors whether a DataReceiver currently holds data as the IsEmpty UI event on a dispatcher.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class DataObserver : MonoBehaviour, IUIBuiltinEventProvider, IUIEventProvider, IValidable
    {
        [SerializeField]
        private UIEventDispatcher m_dispatcher;
        [SerializeField]
        private DataReceiver m_dataHolder;

        public UIEvent BuiltInEvents => UIEvent.IsEmpty;

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        private void OnEnable()
        {
            m_dataHolder.RegisterDataChange(OnDataStateChanged);
            // The current state is dispatched instantly on enable, since changes made while
            // disabled were not observed.
            m_dispatcher.Dispatch(UIEvent.IsEmpty, !m_dataHolder.HasData, true);
        }

        private void OnDisable()
        {
            m_dataHolder.ReleaseDataChange(OnDataStateChanged);
        }

        private void OnDataStateChanged(bool instant, IAnimationProcess process)
        {
            // The dispatch result is added to the caller's process, so it runs together with the
            // rest of the data change.
            process.Add(m_dispatcher.Dispatch(UIEvent.IsEmpty, !m_dataHolder.HasData, instant));
        }

        public bool IsValid() => m_dispatcher != null && m_dataHolder != null;
    }
}
