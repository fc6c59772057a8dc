/*
 * Returns the float animator parameter named by AnimParam, read from the processor's target
 * Animator at the moment GetValue is called.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    public class NGetFloatAnimParam : NGetAnimValueParam<float, NFloatAnimParam>
    {
        public override float GetValue(NProcessor processor)
        {
            return NTarget.Get<UnityEngine.Animator>(processor).GetFloat(AnimParam.ParamHash);
        }
    }
}
