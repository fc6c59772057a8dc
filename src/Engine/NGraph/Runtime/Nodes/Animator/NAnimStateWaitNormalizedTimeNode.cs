/*
 * Waits until the watched animator state, whether it is the current state or the next one in a
 * transition, reaches m_normalizedTime. It completes early when the state is neither current nor
 * next, and takes the Break exit when the base Running check returns BREAK.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("Wait State Normalized Time", "Animator", "#057684", false, false, false)]
    public class NAnimStateWaitNormalizedTimeNode : NAnimStateNode
    {
        /// <summary>
        /// Threshold in the range 0 to 1; with 0.5, the node completes once the current or the next
        /// state's normalized time is at least 0.5.
        /// </summary>
        [SerializeField, Range(0f,1f)] private float m_normalizedTime;

        internal override NResult Run(NProcessor processor)
        {
            var animator = GetAnimator(processor);
            var isCurrentState = IsCurrent(animator);
            var isNextState = IsNext(animator);

            // A BREAK from Running takes precedence over the time check and leaves through Break
            // even if the threshold is already met.
            if (Running(processor) == NState.BREAK)
            {
                return NResult.COMPLETE.SetOutput(Break);
            }

            // If the state is neither current nor next there is nothing left to wait for, so the
            // node completes through Output at once.
            if (!isCurrentState && !isNextState)
            {
                return NResult.COMPLETE.SetOutput(Output);
            }

            if (isCurrentState)
            {
                if (GetCurrentNormalizedTime(animator) >= m_normalizedTime)
                {
                    return NResult.COMPLETE.SetOutput(Output);
                }
            }

            if (isNextState)
            {
                if (GetNextNormalizedTime(animator) >= m_normalizedTime)
                {
                    return NResult.COMPLETE.SetOutput(Output);
                }
            }

            return NResult.RUNNING;
        }
    }
}
