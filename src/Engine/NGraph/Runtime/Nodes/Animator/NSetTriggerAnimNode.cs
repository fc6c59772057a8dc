/*
 * Evaluates a bool parameter for this processor: true sets the trigger named by AnimParam and
 * false resets it. Either way, the node completes through Complete in the same tick.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("Animator Set Trigger", "Animator", "#057684", false, false, false)]
    public class NSetTriggerAnimNode : NSetAnimValueNode<NGeneratedParam<bool>, NTriggerAnimParam>
    {
        internal override NResult Run(NProcessor processor)
        {
            var animator = GetAnimator(processor);
            var value = Param.GetValue(processor);
            if (value) animator.SetTrigger(AnimParam.ParamHash);
            else animator.ResetTrigger(AnimParam.ParamHash);
            return NResult.COMPLETE.SetOutput(Complete);
        }
    }
}
