/*
 * A single roll pip: SetFill drives its fill displays and an IsFull state, and fires a one-shot
 * FullTrigger when the pip turns full.
 */
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(UIEventDispatcher))]
    public class RollWidgetUI : UIWidget, IUICustomEventProvider
    {
        public System.Type AdditionalEvents => typeof(State);
        
        [SerializeField] FloatBehaviour.DispatchList m_fillers;

        public void SetFill(float fill, bool instant)
        {
            bool isFull = fill >= 1;

            // Fires only on the change into full and not when instant; this check must run before
            // IsFull is dispatched below.
            if (isFull && !m_dispatcher.State.IsActive(State.IsFull) && !instant)
            {
                m_dispatcher.Trigger(State.FullTrigger);
            }

            m_dispatcher.Dispatch(State.IsFull, isFull, instant);
            m_fillers.Dispatch(fill, instant);
        }

        enum State
        {
            IsFull      = 1 << 20,
            FullTrigger = 1 << 21,
        }
    }
}
