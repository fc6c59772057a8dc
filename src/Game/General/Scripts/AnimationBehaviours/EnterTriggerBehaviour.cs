/*
 * Fires the base trigger when the state is entered, calling ResetTrigger before Trigger.
 */
using UnityEngine;

namespace Game.General.Scripts.AnimationBehaviours
{
    public class EnterTriggerBehaviour : BaseTriggerBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            ResetTrigger();
            Trigger(animator);
        }
    }
}
