/*
 * Relays a drag on/off state as the Dragged event through the UIEventDispatcher that
 * RequireComponent keeps on the same GameObject; DraggableItem calls SetDrag when a drag starts
 * and when it ends.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(UIEventDispatcher))]
    public class DragEventProvider : MonoBehaviour, IUIBuiltinEventProvider, IUIEventProvider
    {
        private UIEventDispatcher m_dispatcher;
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;
        
        public UIEvent BuiltInEvents => UIEvent.Dragged;

        private void Awake()
        {
            m_dispatcher = GetComponent<UIEventDispatcher>();
        }

        public void SetDrag(bool dragged)
        {
            m_dispatcher.Dispatch(UIEvent.Dragged, dragged);
        }
    }
}
