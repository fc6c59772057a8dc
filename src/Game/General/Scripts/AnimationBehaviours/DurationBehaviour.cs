/*
 * State machine behaviour that stretches or shrinks an animator state to last a requested time. On
 * enter it reads the desired duration from one animator float and writes clip length divided by
 * that duration into a multiplier parameter. On exit it resets the multiplier to 1. Parameter
 * names are hashed once in Awake.
 */
using UnityEngine;

namespace Game.General.Scripts.AnimationBehaviours
{
    public class DurationBehaviour : StateMachineBehaviour
    {
        [SerializeField]
        private string m_multiplierParamName;
        [SerializeField]
        private string m_durationParamName;

        private int m_multiplierParamHash;
        private int m_durationParamHash;

        protected virtual void Awake()
        {
            m_multiplierParamHash = Animator.StringToHash(m_multiplierParamName);
            m_durationParamHash = Animator.StringToHash(m_durationParamName);
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            // The lower clamp of 0.02 keeps the division below from using zero or a negative
            // duration.
            float duration = Mathf.Clamp(animator.GetFloat(m_durationParamHash), 0.02f, float.MaxValue);
            // For a 1.5 s clip and a requested 0.5 s the multiplier is 3; a requested 3 s gives
            // 0.5.
            float multiplier = stateInfo.length / duration;
            animator.SetFloat(m_multiplierParamHash, multiplier);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);

            // Resetting to 1 stops the multiplier from carrying over into states that don't set
            // it.
            animator.SetFloat(m_multiplierParamHash, 1.0f);
        }
    }
}
