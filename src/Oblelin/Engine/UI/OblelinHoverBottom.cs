/*
 * Keeps a highlight on while the pointer is over this object or over any child element in a
 * configured set. Entering and leaving this object sets a self-hover flag, and leaving turns the
 * highlight off only if no child dispatcher still has Highlight active. While enabled, it listens
 * for Highlight on each child dispatcher, and ReceiveEvent copies child changes onto its own
 * dispatcher unless the pointer is over this object itself.
 */
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(UIEventDispatcher))]
    public class OblelinHoverBottom : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IUIBuiltinEventProvider, IUIEventProvider, IUIEventListener
    {
        [SerializeField]
        private UIEventDispatcher m_dispatcher;
        [SerializeField]
        private UIEventDispatcher[] m_childDispatcherArray;
        /// <summary>
        /// Reset to false on every enable; while true, child highlight events are ignored because
        /// this object's own hover keeps the highlight on.
        /// </summary>
        [SerializeField]
        private bool m_isSelfHovered;

        public UIEvent BuiltInEvents => UIEvent.Highlight;
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

        public void OnPointerEnter(PointerEventData eventData)
        {
            m_isSelfHovered = true;
            m_dispatcher.Dispatch((UIEventMask)UIEvent.Highlight, true);
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            m_isSelfHovered = false;
            for (int i = 0; i < m_childDispatcherArray.Length; ++i)
            {
                if (m_childDispatcherArray[i].State.IsActive(UIEvent.Highlight))
                    return;
            }
            m_dispatcher.Dispatch((UIEventMask)UIEvent.Highlight, false);
        }

        /// <summary>
        /// A child switching on always switches this on; a child switching off does so only when no
        /// child still reports Highlight active. The resulting dispatch is added to the caller's
        /// process so it runs with the child's animation.
        /// </summary>
        public void ReceiveEvent(UIEventData evtData, IAnimationProcess process, CancellationToken cancellationToken = default)
        {
            if (!evtData.Is(UIEvent.Highlight))
                return;

            if (m_isSelfHovered)
                return;

            if (!evtData.Enable)
            {
                for (int i = 0; i < m_childDispatcherArray.Length; ++i)
                {
                    if (m_childDispatcherArray[i].State.IsActive(UIEvent.Highlight))
                        return;
                }
                process.Add(m_dispatcher.Dispatch((UIEventMask)UIEvent.Highlight, false));
            }
            else
            {
                process.Add(m_dispatcher.Dispatch((UIEventMask)UIEvent.Highlight, true));
            }
        }

        /// <summary>
        /// Registers for the Highlight mask only; OnDisable releases it, so a disabled instance
        /// gets no child events.
        /// </summary>
        private void OnEnable()
        {
            for (int i = 0; i < m_childDispatcherArray.Length; ++i)
            {
                m_childDispatcherArray[i].Register(this, (UIEventMask)UIEvent.Highlight);
            }
            m_isSelfHovered = false;
        }
        private void OnDisable()
        {
            for (int i = 0; i < m_childDispatcherArray.Length; ++i)
            {
                m_childDispatcherArray[i].Release(this);
            }
        }
    }
}
