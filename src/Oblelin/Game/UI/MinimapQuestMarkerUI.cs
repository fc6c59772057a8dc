/*
 * Minimap marker whose big and small looks are the on and off states of the On event on its
 * UIEventDispatcher.
 */
using UnityEngine;
using Oblelin.Engine.UI;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(UIEventDispatcher))]
    public class MinimapQuestMarkerUI : MonoBehaviour, IUIBuiltinEventProvider
    {
        private UIEventDispatcher m_eventDispatcher;

        public RectTransform RectTransform { get; private set; }
        public UIEvent BuiltInEvents => UIEvent.On;
        public UIEventDispatcher LinkedDispatcher => m_eventDispatcher;

        private void Awake()
        {
            m_eventDispatcher = GetComponent<UIEventDispatcher>();
            RectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Every enable, including reuse from the pool, dispatches On instantly, so a marker starts
        /// big without animating.
        /// </summary>
        private void OnEnable()
        {
            m_eventDispatcher.Dispatch(UIEvent.On, true, true, default);
        }

        /// <summary>
        /// Both Show methods check the current state first, so repeated calls only dispatch on an
        /// actual change.
        /// </summary>
        public void ShowBig(bool instant)
        {
            if (!m_eventDispatcher.State.IsActive(UIEvent.On))
            {
                m_eventDispatcher.Dispatch(UIEvent.On, true, instant, default);
            }
        }

        public void ShowSmall(bool instant)
        {
            if (m_eventDispatcher.State.IsActive(UIEvent.On))
            {
                m_eventDispatcher.Dispatch(UIEvent.On, false, instant, default);
            }
        }
    }
}
