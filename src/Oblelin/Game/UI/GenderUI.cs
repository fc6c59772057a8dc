/*
 * Turns a gender into two custom UI event states, IsMale and IsFemale, on the dispatcher on the
 * same object; RequireComponent keeps that dispatcher present.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(UIEventDispatcher))]
    public class GenderUI : MonoBehaviour, ISetupable<Gender>, IUICustomEventProvider
    {
        private enum State
        {
            IsMale = 1 << 30,
            IsFemale = 1 << 31,
        }

        private UIEventDispatcher m_dispatcher;
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;
        public System.Type AdditionalEvents => typeof(State);

        private void Awake()
        {
            m_dispatcher = GetComponent<UIEventDispatcher>();
        }

        public void Setup(Gender element)
        {
            // Both states are sent on every call, so switching gender clears the previous state.
            // Neither state is true for any other gender value.
            m_dispatcher.Dispatch((UIEventMask) State.IsMale, element == Gender.Male, instant: false);
            m_dispatcher.Dispatch((UIEventMask) State.IsFemale, element == Gender.Female, instant: false);
        }
    }
}
