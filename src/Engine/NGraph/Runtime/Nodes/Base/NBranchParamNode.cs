/*
 * Node that evaluates a bool parameter once per Run and completes immediately through True or
 * False, so it never stays RUNNING.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [NNodeAttribute("Invoke BRANCH", "Method", "#d14a40")]
    public class NBranchParamNode : NBaseParamNode<NGeneratedParam<bool>>
    {
        [SerializeField]
        [HideInInspector]
        [Output(Name = "True", ShowDelay = false)]
        private NOutput m_trueOutput = new NOutput();
                
        [SerializeField]
        [HideInInspector]
        [Output(Name = "False", ShowDelay = false)]
        private NOutput m_falseOutput = new NOutput();

        internal override NResult Run(NProcessor processor)
        {
            // The value is evaluated for this processor on every visit and is not cached, so
            // repeated visits can take different branches.
            var result = Param.GetValue(processor);
                
            if (result == true)
            {
                return NResult.COMPLETE.SetOutput(m_trueOutput);
            }
                
            return NResult.COMPLETE.SetOutput(m_falseOutput);
        }
    }
}
