/*
 * Fires the base trigger on both entering and leaving a state. On enter ResetTrigger runs before
 * Trigger; on exit the order is reversed.
 */
using UnityEngine;

namespace Game.General.Scripts.AnimationBehaviours
{
    public class EnterExitTriggerBehaviour : BaseTriggerBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            ResetTrigger();
            Trigger(animator);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);

            Trigger(animator);
            ResetTrigger();
        }
    }
}
