/*
 * Tracks subscriptions made through a builder. The builder takes a listener, hooks it up and
 * returns the action that unhooks it. Each release action is stored under its listener so Release
 * can undo that subscription.
 */
using System;
using System.Collections.Generic;

namespace Oblelin.Game.Research.UnlockRequirement
{
    public class UnlockRequirementEventHandle : IEventHandle
    {
        public Func<Action, Action> m_eventBuilder;
        private readonly Dictionary<Action, Action> m_releaseActions = new Dictionary<Action, Action>();

        public UnlockRequirementEventHandle(Func<Action, Action> builder)
        {
            m_eventBuilder = builder;
        }

        public void Listen(Action action)
        {
            // Listening twice with the same action replaces the stored release action, so only the
            // newest one is kept.
            m_releaseActions[action] = m_eventBuilder(action);
        }

        public void Release(Action action)
        {
            // Releasing an action that was never passed to Listen, or was already released, does
            // nothing.
            if (m_releaseActions.TryGetValue(action, out var releaseAction) == false)
                return;

            releaseAction();
            m_releaseActions.Remove(action);
        }
    }
}
