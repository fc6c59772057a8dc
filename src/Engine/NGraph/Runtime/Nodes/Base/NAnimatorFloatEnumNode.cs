/*
 * Writes the enum's int value to the animator float parameter named by Hash on the processor's
 * target, then completes through Complete.
 */
using System;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [Serializable]
    public abstract class NAnimatorFloatEnumNode<T> : NAnimatorEnumNode<T> where T : Enum
    {
        internal override NResult Run(NProcessor processor)
        {
            var animator = NTarget.Get<UnityEngine.Animator>(processor);
            
            animator.SetFloat(Hash, Value);

            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
