/*
 * Shows or hides its own GameObject to match the LockState on a dispatcher, staying active only
 * while Unlocked. It registers for LockState events in Awake and releases them in OnDestroy, not
 * on enable and disable, so events keep arriving while the object is inactive.
 */
using System;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class UILockActivator : MonoBehaviour,
                                   IUIEventListener,
                                   IUIEnumEventProvider<UILock.LockState>
    {
        [SerializeField] UIEventDispatcher m_dispatcher;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        void Awake()
        {
            if (UIEventIds.TryGetId(typeof(UILock.LockState), out int stateId))
            {
                m_dispatcher.RegisterEnum(this, stateId);
                gameObject.SetActive(m_dispatcher.State.GetState<UILock.LockState>() == UILock.LockState.Unlocked);
            }
        }

        void OnEnable()
        {
            gameObject.SetActive(m_dispatcher.State.GetState<UILock.LockState>() == UILock.LockState.Unlocked);
        }

        void OnDestroy()
        {
            m_dispatcher.Release(this);
        }

        public void ReceiveEvent(UIEventData evtData, IAnimationProcess process, System.Threading.CancellationToken cancellationToken = default)
        {
            // Unlocked converts to 1, so any other event value deactivates the object.
            gameObject.SetActive(evtData.Event == Convert.ToInt32(UILock.LockState.Unlocked));
        }
    }
}
