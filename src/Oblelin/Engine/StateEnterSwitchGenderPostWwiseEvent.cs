/*
 * Animator state behaviour that picks a Wwise event on state entry from the animator's gender
 * float. The float is rounded and cast to Gender, so 0.6 becomes 1. Male and Female get their own
 * events, and any other value, including one outside the enum, gets the default event.
 */
using AK.Wwise;
using UnityEngine;

namespace Oblelin.Engine
{
    public class StateEnterSwitchGenderPostWwiseEvent : StateMachineBehaviour
    {
        [SerializeField] private AK.Wwise.Event m_eventDefault;
        [SerializeField] private AK.Wwise.Event m_eventMale;
        [SerializeField] private AK.Wwise.Event m_eventFemale;

        public override void OnStateEnter(UnityEngine.Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            var gender = (Gender)Mathf.RoundToInt(animator.GetFloat(AnimationParams.GENDER));
            
            switch (gender)
            {
                case Gender.Male:
                    CombatSounds.PostPlayEvent(m_eventMale, animator.gameObject);
                    break;
                case Gender.Female:
                    CombatSounds.PostPlayEvent(m_eventFemale, animator.gameObject);
                    break;
                default:
                    CombatSounds.PostPlayEvent(m_eventDefault, animator.gameObject);
                    break;
            }
        }
    }
}
