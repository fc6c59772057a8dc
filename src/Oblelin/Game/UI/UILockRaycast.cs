/*
 * Blocks or allows pointer raycasts on a CanvasGroup according to the UI lock state received
 * through a dispatcher, and can hide the group while locked. OnEnable registers for the LockState
 * enum and applies the dispatcher's current state at once; OnDisable releases the registration.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using System.Threading;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(CanvasGroup))]
    public class UILockRaycast : MonoBehaviour, IUIEventListener, IUIEnumEventProvider<UILock.LockState>
    {
        [SerializeField]
        private UIEventDispatcher m_dispatcher;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        [SerializeField]
        private CanvasGroup m_group;
        [SerializeField]
        private bool m_controlAlpha;

        #region Unity Message
        private void OnEnable()
        {
            if (UIEventIds.TryGetId(typeof(UILock.LockState), out var id))
            {
                m_dispatcher.RegisterEnum(this, id);
                // Applying the stored state immediately keeps the group correct if the lock
                // changed while this object was disabled.
                SetState(m_dispatcher.State.GetState<UILock.LockState>());
            }
        }
        private void OnDisable()
        {
            m_dispatcher.Release(this);
        }
        #endregion

        public void ReceiveEvent(UIEventData evtData, IAnimationProcess process, CancellationToken cancellationToken = default)
        {
            SetState((UILock.LockState)evtData.Event);
        }

        private void SetState(UILock.LockState state)
        {
            // Any state other than Unlocked blocks raycasts.
            m_group.blocksRaycasts = state == UILock.LockState.Unlocked;
            if (m_controlAlpha)
                m_group.alpha = state == UILock.LockState.Unlocked ? 1 : 0;
        }
    }
}
