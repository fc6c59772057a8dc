/*
 * On entering the death state, posts the Wwise death event matching the gender stored in the
 * animator, on the animator's game object.
 */
using UnityEngine;

public class PlayerDeathBehaviour : StateMachineBehaviour
{
    [SerializeField]
    private AK.Wwise.Event m_deathEventMale;

    [SerializeField]
    private AK.Wwise.Event m_deathEventFemale;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // GENDER is a float parameter, so it is rounded before the cast to Gender; for example,
        // 0.9 rounds to 1.
        Gender currentGender = (Gender)Mathf.RoundToInt(animator.GetFloat(AnimationParams.GENDER));

        switch (currentGender)
        {
            case Gender.Male:
                CombatSounds.PostPlayEvent(m_deathEventMale, animator.gameObject);
                break;
            case Gender.Female:
                CombatSounds.PostPlayEvent(m_deathEventFemale, animator.gameObject);
                break;
            // Any other value plays no sound.
            default:
                break;
        }
    }
}
