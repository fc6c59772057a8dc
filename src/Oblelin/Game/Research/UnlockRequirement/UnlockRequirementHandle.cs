/*
 * Watches a set of unlock requirements and raises OnLockStateChanged only when their combined met
 * state flips. The constructor records the starting state and subscribes to each requirement's
 * event handle. Every notification re-checks all requirements, and Dispose releases the
 * subscriptions.
 */
using Oblelin.Engine;
using System;
using System.Collections.Generic;

namespace Oblelin.Game.Research.UnlockRequirement
{
    public class UnlockRequirementHandle : IDisposable
    {
        public event Action OnLockStateChanged;

        UnlockRequirements m_requirements;
        bool m_state;

        List<IEventHandle> evtHandles = new List<IEventHandle>();

        public UnlockRequirementHandle(UnlockRequirements requirements)
        {
            m_requirements = requirements;
            m_state = requirements.AreAllRequirementsMet();

            foreach (var requirement in requirements.Requirements)
            {
                var handle = requirement.GetEventHandle();
                handle.Listen(OnRequirementUpdate);
                evtHandles.Add(handle);
            }
        }

        void OnRequirementUpdate()
        {
            bool state = m_requirements.AreAllRequirementsMet();

            // Example: met going from false to false raises nothing; false to true raises the
            // event once.
            if (m_state != state)
            {
                m_state = state;
                OnLockStateChanged?.Invoke();
            }
        }

        public void Dispose()
        {
            foreach (var handle in evtHandles)
            {
                handle.Release(OnRequirementUpdate);
            }

            evtHandles.Clear();
        }
    }
}
