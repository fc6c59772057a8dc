/*
 * Calls the base class's SetValue on the animator when the state is entered.
 */
using UnityEngine;

namespace Game.General.Scripts.AnimationBehaviours
{
    public class EnterSetTriggerBehaviour : BaseSetTriggerBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);

            SetValue(animator);
        }
    }
}
