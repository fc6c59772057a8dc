/*
 * Abstract animator state behaviour: Awake hashes the serialized parameter name once, and
 * subclasses call SetValue to write the fixed serialized bool to that parameter.
 */
using UnityEngine;

namespace Game.General.Scripts.AnimationBehaviours
{
    public abstract class BaseSetTriggerBehaviour : StateMachineBehaviour
    {
        [SerializeField] private bool m_value;
        [SerializeField] private string m_triggerName;
        private int m_triggerNameHash;

        protected virtual void Awake()
        {
            m_triggerNameHash = Animator.StringToHash(m_triggerName);
        }

        protected void SetValue(Animator animator)
        {
            animator.SetBool(m_triggerNameHash, m_value);
        }
    }
}
