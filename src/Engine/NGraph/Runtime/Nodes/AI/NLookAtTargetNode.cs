/*
 * Calls LookAtTarget on the processor's ITargets target and completes in the same tick through the
 * single Output, without waiting for any result.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Engine.OperationGraph.Operations.Interfaces;

namespace Engine.NGraph.Runtime.Nodes.AI
{
    [NNode("LookAtTarget", "AI", "#6C3483", false, false, false)]
    public class NLookAtTargetNode : NIONode
    {
        internal override NResult Run(NProcessor processor)
        {
            NTarget.Get<ITargets>(processor).LookAtTarget();
            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
