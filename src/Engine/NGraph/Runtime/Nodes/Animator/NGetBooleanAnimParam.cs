/*
 * Returns the bool animator parameter named by AnimParam, read from the processor's target
 * Animator at the moment GetValue is called.
 */
namespace Engine.NGraph.Runtime.Nodes.Animator
{
    public class NGetBooleanAnimParam : NGetAnimValueParam<bool, NBooleanAnimParam>
    {
        public override bool GetValue(NProcessor processor)
        {
            return NTarget.Get<UnityEngine.Animator>(processor).GetBool(AnimParam.ParamHash);
        }
    }
}
