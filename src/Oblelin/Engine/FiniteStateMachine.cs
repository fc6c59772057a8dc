/*
 * Keeps a dictionary from state keys to FiniteState objects and runs the hooks of whichever one is
 * current. The constructor registers the initial state, enters it, and subscribes SwitchState to
 * the EventBus SWITCH event for TState. Switches can therefore come from direct calls or from
 * dispatched events, and each real switch is announced through ON_STATE_CHANGED. Clear runs every
 * state's OnClear, unsubscribes and empties the dictionary.
 */
using System.Collections.Generic;
using Oblelin.Engine.Events;

namespace Oblelin.Engine
{
    public class FiniteStateMachine<TState, TStateRepresentation> where TStateRepresentation : FiniteState
    {
        private TState m_currentState;
        private Dictionary<TState, TStateRepresentation> m_stateDict = new Dictionary<TState, TStateRepresentation>();
        
        public TState CurrentState => m_currentState;
        public TStateRepresentation CurrentStateRepresentation => m_stateDict[m_currentState];

        public FiniteStateMachine(TState initState, TStateRepresentation initStateRepresentation)
        {
            RegisterState(initState, initStateRepresentation);
            m_currentState = initState;
            m_stateDict[initState].OnEnter();
            EventBus.AddListener<TState>(FiniteStateEvents<TState>.SWITCH, SwitchState);
        }

        /// <summary>
        /// Dictionary.Add throws on a key that is already registered, and it does so before
        /// OnRegister runs.
        /// </summary>
        public void RegisterState(TState state, TStateRepresentation stateRepresentation)
        {
            m_stateDict.Add(state, stateRepresentation);
            stateRepresentation.OnRegister();
        }

        public void OnUpdate(float deltaTime)
        {
            m_stateDict[m_currentState].OnUpdate(deltaTime);
        }

        /// <summary>
        /// nextState must already be registered, or the lookup that enters it throws. The order is:
        /// the old state's OnLeave, then the current key is updated, then the new state's OnEnter,
        /// then the event carrying both keys. Switching to the current key only calls OnRefresh and
        /// raises no event.
        /// </summary>
        public void SwitchState(TState nextState)
        {
            if (nextState.Equals(m_currentState))
            {
                m_stateDict[m_currentState].OnRefresh();
                return;
            }

            m_stateDict[m_currentState].OnLeave();
            TState last = m_currentState;
            m_currentState = nextState;
            m_stateDict[nextState].OnEnter();
            EventBus.Dispatch(FiniteStateEvents<TState>.ON_STATE_CHANGED, new FiniteStateEvents<TState>.StateChangeEvent()
            {
                Before = last,
                After = m_currentState
            });
        }

        /// <summary>
        /// After this the dictionary is empty and the current key is default, so OnUpdate and
        /// CurrentStateRepresentation throw until states are registered again.
        /// </summary>
        public void Clear()
        {
            foreach (var rep in m_stateDict.Values)
            {
                rep.OnClear();
            }
            EventBus.RemoveListener<TState>(FiniteStateEvents<TState>.SWITCH, SwitchState);
            m_stateDict.Clear();
            m_currentState = default;
        }
    }
}
