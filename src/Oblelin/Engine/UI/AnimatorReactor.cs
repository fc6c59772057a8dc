/*
 * Fires an Animator trigger when a UI event selects an AnimatorReactorData entry. SetTrigger
 * resets the previously fired trigger before setting the new one and remembers the new data, so an
 * unconsumed earlier trigger does not fire later. Apply skips empty entries. Instant events set
 * the trigger and step the animator by the animation duration. Undelayed events set it at once and
 * add a timed wait to the process, and delayed ones run ApplyTask.
 */
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [System.Serializable]
    public class AnimatorReactorData : ReactorData
    {

        [SerializeField] private float m_animationDuration;
        [SerializeField] private float m_delay;
        [SerializeField] private AnimatorParameter m_trigger;
        public bool IsEmpty => m_trigger.IsEmpty;
        public float AnimationDuration => m_animationDuration;
        public float Delay => m_delay;
        public int TriggerHash => (int)m_trigger;
    }

    [AddComponentMenu("UI/Reactors/Animator Trigger Reactor")]
    [DefaultExecutionOrder(40)]
    public class AnimatorTriggerReactor : UIEventReactor<AnimatorReactorData, Animator>
    {
        /// <summary>
        /// Data of the last fired trigger. It is non-serialized, so it starts null and only exists
        /// at runtime.
        /// </summary>
        [System.NonSerialized] private AnimatorReactorData m_previousData;

        protected override void Apply(AnimatorReactorData data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
        {
            if (data.IsEmpty)
            {
                return;
            }
            if (instant)
            {
                SetTrigger(data);
                // Updating by the duration plays the triggered transition through at once for
                // instant events.
                Target.Update(data.AnimationDuration);
            }
            else
            {
                if (Mathf.Approximately(data.Delay, 0))
                {
                    SetTrigger(data);
                    // The process waits AnimationDuration seconds after the trigger, which is how
                    // long callers treat the animation as running.
                    process.Add(UITaskUtils.SecondsDelay(data.AnimationDuration, cancellationToken));
                }
                else
                {
                    // ApplyTask waits the delay, fires the trigger, then waits the duration. The
                    // whole sequence is one task for the process.
                    process.Add(ApplyTask(data, cancellationToken));
                }
            }
        }

        private void SetTrigger(AnimatorReactorData data)
        {
            if (m_previousData != null)
            {
                Target.ResetTrigger(m_previousData.TriggerHash);
            }
            Target.SetTrigger(data.TriggerHash);
            m_previousData = data;
        }

        private async Task ApplyTask(AnimatorReactorData data, CancellationToken cancellationToken)
        {
            if (!Mathf.Approximately(data.Delay, 0))
            {
                await UITaskUtils.SecondsDelay(data.Delay, cancellationToken);
            }
            SetTrigger(data);
            if (!Mathf.Approximately(data.AnimationDuration, 0))
            {
                await UITaskUtils.SecondsDelay(data.AnimationDuration, cancellationToken);
            }
        }
    }
}
