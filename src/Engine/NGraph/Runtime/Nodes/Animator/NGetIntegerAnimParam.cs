/*
 * Returns the integer animator parameter named by AnimParam, read from the processor's target
 * Animator at the moment GetValue is called.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    public class NGetIntegerAnimParam : NGetAnimValueParam<int, NIntegerAnimParam>
    {
        public override int GetValue(NProcessor processor)
        {
            return NTarget.Get<UnityEngine.Animator>(processor).GetInteger(AnimParam.ParamHash);
        }
    }
}
