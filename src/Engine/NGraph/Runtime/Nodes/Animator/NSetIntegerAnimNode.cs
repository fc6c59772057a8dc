/*
 * Evaluates the integer parameter for this processor, writes it to the animator integer named by
 * AnimParam, and completes through Complete. It also accepts a parameter only when the base check
 * passes and the parameter does not implement IVoid.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("Animator Set Integer", "Animator", "#057684", false, false, false)]
    public class NSetIntegerAnimNode : NSetAnimValueNode<NGeneratedParam<int>, NIntegerAnimParam>
    {
        protected override bool ValidParam(NParam param)
        {
            return base.ValidParam(param) && param is not IVoid;
        }

        internal override NResult Run(NProcessor processor)
        {
            var animator = GetAnimator(processor);
            animator.SetInteger(AnimParam.ParamHash, Param.GetValue(processor));
            return NResult.COMPLETE.SetOutput(Complete);
        }
    }
}
