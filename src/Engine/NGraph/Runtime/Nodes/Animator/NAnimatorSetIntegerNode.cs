/*
 * Writes the serialized integer m_value to the animator parameter at Hash on the processor's
 * target Animator and completes in the same tick through Output.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("SetInteger", "Animator", "#3498DB", false, false, false)]
    public class NAnimatorSetIntegerNode : NAnimatorGetSetParamNode
    {
        [SerializeField]
        private int m_value;
        
        internal override NResult Run(NProcessor processor)
        {
            var animator = NTarget.Get<UnityEngine.Animator>(processor);
            animator.SetInteger(Hash, m_value);
            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
