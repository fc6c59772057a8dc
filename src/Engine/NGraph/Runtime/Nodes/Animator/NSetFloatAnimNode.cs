
/*
 * Evaluates the float parameter for this processor, writes it to the animator float named by
 * AnimParam, and completes through Complete.
 */
namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("Animator Set Float", "Animator", "#057684", false, false, false)]
    public class NSetFloatAnimNode : NSetAnimValueNode<NGeneratedParam<float>, NFloatAnimParam>
    {
        internal override NResult Run(NProcessor processor)
        {
            var animator = GetAnimator(processor);
            animator.SetFloat(AnimParam.ParamHash, Param.GetValue(processor));
            return NResult.COMPLETE.SetOutput(Complete);
        }
    }
}
