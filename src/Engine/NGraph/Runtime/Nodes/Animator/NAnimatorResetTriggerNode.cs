/*
 * Clears the trigger parameter at Hash on the processor's target Animator and completes in the
 * same tick through Output.
 */
using Engine.NGraph.Runtime.Nodes.Base;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("ResetTrigger", "Animator", "#3498DB", false, false, false)]
    public class NAnimatorResetTriggerNode : NAnimatorGetSetParamNode
    {
        internal override NResult Run(NProcessor processor)
        {
            var animator = NTarget.Get<UnityEngine.Animator>(processor);
            animator.ResetTrigger(Hash);
            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
