/*
 * Abstract animator state behaviour that alternates a bool parameter. Awake hashes the name and
 * loads the starting value. Each Trigger call writes the current value and then flips it, and
 * ResetTrigger restores the starting value.
 */
using UnityEngine;

namespace Game.General.Scripts.AnimationBehaviours
{
    public abstract class BaseTriggerBehaviour : StateMachineBehaviour
    {
        [SerializeField] private bool m_initialTriggerValue = true;
        [SerializeField] private bool m_currentTriggerValue;
        [SerializeField] private string m_triggerName;
        private int m_triggerNameHash;

        protected virtual void Awake()
        {
            m_currentTriggerValue = m_initialTriggerValue;
            m_triggerNameHash = Animator.StringToHash(m_triggerName);
        }

        protected void Trigger(Animator animator)
        {
            animator.SetBool(m_triggerNameHash, m_currentTriggerValue);
            // Starting from true, successive calls write true, false, true.
            m_currentTriggerValue = !m_currentTriggerValue;
        }

        protected void ResetTrigger()
        {
            m_currentTriggerValue = m_initialTriggerValue;
        }
    }
}
