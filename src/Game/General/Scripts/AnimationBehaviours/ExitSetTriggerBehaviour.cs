/*
 * Calls the base class's SetValue on the animator when the state is exited.
 */
using UnityEngine;

namespace Game.General.Scripts.AnimationBehaviours
{
    public class ExitSetTriggerBehaviour : BaseSetTriggerBehaviour
    {
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);

            SetValue(animator);
        }
    }
}
