/*
 * Drives Animator bool parameters from UI events sent by a UIEventDispatcher on the same object.
 * OnEnable registers the reactor for the union of every state's event mask and enum types. After a
 * yield, it sends itself an instant synthetic event built from the dispatcher's current State, so
 * the animator starts in the matching pose. ReceiveEvent sets each state's bool to whether that
 * state matches the event. Instant or looping states are set at once; others run ApplyTask, which
 * waits the delay, sets the bool, then waits the animation duration while the process tracks it.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [System.Serializable]
    public class AnimatorBoolReactorData : ReactorData
    {
        [SerializeField] private float m_animationDuration;
        [SerializeField] private float m_delay;
        [SerializeField] private AnimatorBoolParameter m_parameter;
        [SerializeField] private bool m_useLoop;

        public float AnimationDuration => m_animationDuration;
        public float Delay => m_delay;
        /// <summary>
        /// Casting the parameter gives the int key passed to Animator.SetBool.
        /// </summary>
        public int Hash => (int)m_parameter;
        public bool UseLoop => m_useLoop;
        public AnimatorBoolParameter Parameter => m_parameter;
    }

    [AddComponentMenu("UI/Reactors/Animator Bool Reactor")]
    [DefaultExecutionOrder(40)]
    public class AnimatorBoolReactor : UIEventReactorBase, IUIEventListener
    {
        [SerializeField] private Animator m_animator;
        [SerializeField] private AnimatorBoolReactorData[] m_states;

        public void ReceiveEvent(UIEventData evtData, IAnimationProcess process, CancellationToken cancellationToken = default)
        {
            for (int i = m_states.Length, j = 0; j < i; j++)
            {
                var state = m_states[j];
                if (evtData.Instant || state.UseLoop)
                {
                    // The bool is true only when this state matches the event, so the same event
                    // also switches off every state that does not match.
                    m_animator.SetBool(state.Hash, state.IsValidForEvent(evtData));
                    if (evtData.Instant)
                    {
                        // Advancing the animator by the full animation duration makes an instant
                        // event land at the end of the transition right away.
                        m_animator.Update(state.AnimationDuration);
                    }
                }
                else
                {
                    process.Add(ApplyTask(state, evtData, cancellationToken));
                }
            }
        }

        private async Task ApplyTask(AnimatorBoolReactorData data, UIEventData evtData, CancellationToken cancellationToken = default)
        {
            var animDuration = data.AnimationDuration;
            // Whether the state matches is evaluated before any delay, so the bool set later
            // reflects this event even if others arrive meanwhile.
            var enable = data.IsValidForEvent(evtData);
            // A zero delay skips the await entirely.
            if (!Mathf.Approximately(data.Delay, 0))
            {
                await UITaskUtils.SecondsDelay(data.Delay, cancellationToken);
            }
            m_animator.SetBool((int)data.Parameter, enable);

            if (!Mathf.Approximately(animDuration, 0))
            {
                await UITaskUtils.SecondsDelay(animDuration, cancellationToken);
            }
        }

        private void Reset()
        {
            m_dispatcher = GetComponent<UIEventDispatcher>();
            m_animator = GetComponent<Animator>();
        }

        private void OnEnable()
        {
            if (m_dispatcher == null)
            {
                m_dispatcher = GetComponent<UIEventDispatcher>();
                if (m_dispatcher == null)
                {
                    Debug.LogError($"No dispatcher found for {gameObject.name}.", this);
                    return;
                }
            }
            UIEvent mask = UIEvent.None;
            // The set is static and shared by all instances, so it is cleared here before being
            // refilled with this reactor's types.
            m_registeredTypes.Clear();

            foreach (var state in m_states)
            {
                mask |= state.GetEventMask();
                state.AddTypes(in m_registeredTypes);
            }
            // One registration covers every flagged event. Each enum type collected above is then
            // registered separately.
            m_dispatcher.Register(this, (UIEventMask)mask);
            foreach (var type in m_registeredTypes)
            {
                m_dispatcher.RegisterEnum(this, type);
            }
            DelayFrameInit();
        }

        private async void DelayFrameInit()
        {
            // Yielding runs the initial sync after OnEnable has returned rather than inside it.
            await Task.Yield();
            // Instant is true, so each state's bool is set and the animator advanced immediately.
            // No tasks go into the process created below.
            var evtData = new UIEventData()
            {
                Source = m_dispatcher,
                Set = true,
                State = m_dispatcher.State,
                TypeId = -1,
                Event = (int)UIEvent.None,
                Instant = true,
                Enable = true,
            };
            var process = AnimationFactory.Create();
            ReceiveEvent(evtData, process);
        }

        private void OnDisable()
        {
            // Releasing undoes the registrations made in OnEnable.
            m_dispatcher?.Release(this);
        }


        private static HashSet<int> m_registeredTypes = new HashSet<int>();
    }
}
