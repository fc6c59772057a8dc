/*
 * Drives a dispatcher's LockState from a set of unlock configs. The state is Unlocked when the
 * static IsActive switch is off, when there are no configs, or when any one config reports
 * unlocked; otherwise it is Locked. While enabled, the lock holds one handle per config and
 * re-evaluates on each handle's change event and on every IsActive change. Disabling unsubscribes
 * and disposes the handles, and the next enable creates new ones.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Research;
using UnityEngine;
using UnlockRequirement = Oblelin.Game.Research.UnlockRequirement;

namespace Oblelin.Game.UI
{
    public class UILock : MonoBehaviour,
                          IUIEnumEventProvider<UILock.LockState>
    {
        public enum LockState
        {
            Locked,
            Unlocked,
        }

        [SerializeField] UIEventDispatcher m_dispatcher;
        [SerializeField] UIObjectUnlockConfig[] m_unlockConfigs;
        UnlockRequirement.UnlockRequirementHandle[] m_evtHandles;

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        /// <summary>
        /// Shared by every UILock; setting it to false makes every enabled lock report Unlocked.
        /// </summary>
        public static Observed<bool> IsActive { get; } = true;

        void OnEnable()
        {
            IsActive.OnValueChanged += OnActiveStateChanged;
            
            m_evtHandles = new UnlockRequirement.UnlockRequirementHandle[m_unlockConfigs.Length];
            for (int i = 0; i < m_evtHandles.Length; i++)
            {
                m_evtHandles[i] = m_unlockConfigs[i].CreateHandle();
                m_evtHandles[i].OnLockStateChanged += OnRequirementUpdate;
            }

            m_dispatcher.SetState(GetCurrentState(), instant: true);
        }

        void OnDisable()
        {
            IsActive.OnValueChanged -= OnActiveStateChanged;

            if (m_evtHandles != null)
            {
                foreach (UnlockRequirement.UnlockRequirementHandle handle in m_evtHandles)
                {
                    handle.OnLockStateChanged -= OnRequirementUpdate;
                    handle.Dispose();
                }
            }
        }

        LockState GetCurrentState()
        {
            if (!IsActive || m_unlockConfigs.Length == 0)
                return LockState.Unlocked;

            // One unlocked config is enough; for example, configs [locked, unlocked] give
            // Unlocked.
            for (int i = 0; i < m_unlockConfigs.Length; i++)
                if (m_unlockConfigs[i].IsUnlocked())
                    return LockState.Unlocked;

            return LockState.Locked;
        }

        void OnActiveStateChanged(bool value)
        {
            m_dispatcher.SetState(GetCurrentState());
        }

        void OnRequirementUpdate()
        {
            m_dispatcher.SetState(GetCurrentState());
        }
    }
}
