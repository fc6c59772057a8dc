/*
 * Holds a list of listeners and calls them in the order they were added, passing an animation
 * process and an instant flag.
 */
using System;
using System.Collections.Generic;

namespace Oblelin.Engine.UI
{
    public class UIAnimationEvent
    {
        private List<Action<IAnimationProcess, bool>> m_eventListener = new List<Action<IAnimationProcess, bool>>();

        public void AddListener(Action<IAnimationProcess, bool> listener)
        {
            m_eventListener.Add(listener);
        }

        public void RemoveListener(Action<IAnimationProcess, bool> listener)
        {
            m_eventListener.Remove(listener);
        }

        public void Dispatch(IAnimationProcess process, bool instant)
        {
            // Count is read on each pass, so listeners added during Dispatch also run in it.
            for (var i = 0; i < m_eventListener.Count; ++i) {
                m_eventListener[i](process, instant);
            }
        }
    }   
}
