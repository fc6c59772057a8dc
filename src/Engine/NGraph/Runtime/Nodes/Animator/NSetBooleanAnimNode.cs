/*
 * Evaluates the bool parameter for this processor and writes the result to the animator bool named
 * by AnimParam, then completes through Complete in the same tick.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("Animator Set Boolean", "Animator", "#057684", false, false, false)]
    public class NSetBooleanAnimNode : NSetAnimValueNode<NGeneratedParam<bool>, NBooleanAnimParam>
    {
        internal override NResult Run(NProcessor processor)
        {
            var animator = GetAnimator(processor);
            animator.SetBool(AnimParam.ParamHash, Param.GetValue(processor));
            return NResult.COMPLETE.SetOutput(Complete);
        }
    }
}
