/*
 * Writes the serialized m_value to the bool animator parameter at Hash on the processor's target
 * Animator, then completes through Output in the same tick.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("SetBool", "Animator", "#3498DB", false, false, false)]
    public class NAnimatorSetBoolNode : NAnimatorGetSetParamNode
    {
        [SerializeField] private bool m_value;
        
        internal override NResult Run(NProcessor processor)
        {
            var animator = NTarget.Get<UnityEngine.Animator>(processor);
            animator.SetBool(Hash, m_value);
            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
