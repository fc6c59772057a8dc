/*
 * Calls SearchTargets on the processor's ITargets target and branches on its boolean result,
 * completing through True or False in the same tick.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Engine.OperationGraph.Operations.Interfaces;

namespace Engine.NGraph.Runtime.Nodes.AI
{
    [System.Serializable, NNode("SearchTargets", "AI", "#6C3483", false, false, false)]
    public class NSearchTargetsNode : NTFNode
    {
        internal override NResult Run(NProcessor processor)
        {
            if (NTarget.Get<ITargets>(processor).SearchTargets())
            {
                return NResult.COMPLETE.SetOutput(TrueOutput);
            }
            return NResult.COMPLETE.SetOutput(FalseOutput);
        }
    }
}
