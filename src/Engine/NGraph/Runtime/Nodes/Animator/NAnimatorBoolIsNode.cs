/*
 * Reads the bool animator parameter at Hash on the processor's target Animator and completes in
 * the same tick through True or False; it never stays running.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("BoolIs", "Animator", "#3498DB", false, false, false)]
    public class NAnimatorBoolIsNode : NAnimatorParamNode
    {
        
        [HideInInspector, SerializeField, Output(Name = "True", ShowDelay = false)] private NOutput m_trueOutput = new NOutput();
        [HideInInspector, SerializeField, Output(Name = "False", ShowDelay = false)] private NOutput m_falseOutput = new NOutput();

        internal override NResult Run(NProcessor processor)
        {
            var animator = NTarget.Get<UnityEngine.Animator>(processor);

            return animator.GetBool(Hash)
                ? NResult.COMPLETE.SetOutput(m_trueOutput)
                : NResult.COMPLETE.SetOutput(m_falseOutput);
        }
    }
}
