/*
 * Fires the base trigger when the state is exited, calling Trigger before ResetTrigger.
 */
using UnityEngine;

namespace Game.General.Scripts.AnimationBehaviours
{
    public class ExitTriggerBehaviour : BaseTriggerBehaviour
    {
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);

            Trigger(animator);
            ResetTrigger();
        }
    }
}
