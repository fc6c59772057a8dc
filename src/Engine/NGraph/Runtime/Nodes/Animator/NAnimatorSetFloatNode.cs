/*
 * Assigns a fixed float to the animator parameter at Hash on the processor's target Animator and
 * completes at once through Output; the value is written directly, with no interpolation.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("SetFloat", "Animator", "#3498DB", false, false, false)]
    public class NAnimatorSetFloatNode : NAnimatorGetSetParamNode
    {
        /// <summary>
        /// Value written to the float parameter.
        /// </summary>
        [SerializeField] private float m_value;
        
        internal override NResult Run(NProcessor processor)
        {
            var animator = NTarget.Get<UnityEngine.Animator>(processor);
            animator.SetFloat(Hash, m_value);
            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
