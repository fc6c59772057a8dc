/*
 * Animator state behaviour that posts a Wwise event on the animator's GameObject when the state is
 * entered. It can optionally repost the event each time the state's playback loops, and optionally
 * stop it on exit.
 */
using UnityEngine;
using AK.Wwise;

namespace Oblelin.Engine
{
    public class StateEnterPostWwiseEvent : StateMachineBehaviour
    {
        [SerializeField] private AK.Wwise.Event m_event;
        [SerializeField] private bool m_loop;
        [SerializeField] private bool m_stopOnEnd;

        private int m_loopCount;
        public override void OnStateEnter(UnityEngine.Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_loopCount = 0;
            m_event.Post(animator.gameObject);
        }
        public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateMove(animator, stateInfo, layerIndex);

            if (m_loop)
            {
                // The integer part of normalizedTime counts completed loops. Going from 1.9 to 2.1
                // floors to 2, which differs from the stored 1, so the event posts again exactly
                // once.
                var currentLoop = Mathf.FloorToInt(stateInfo.normalizedTime);
                if (m_loopCount != currentLoop)
                {
                    m_event.Post(animator.gameObject);
                    m_loopCount = currentLoop;
                }
            }
        }
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            if (m_stopOnEnd)
            {
                // Stops the event with a zero-length linear fade, so the sound cuts immediately
                // when the state is left.
                m_event.Stop(animator.gameObject, 0, AkCurveInterpolation.AkCurveInterpolation_Linear);
            }
        }
    }
}
