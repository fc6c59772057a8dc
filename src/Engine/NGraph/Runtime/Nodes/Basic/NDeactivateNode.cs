/*
 * Calls Deactivate on the processor's IDeactivate target and completes through Output in the same
 * call, never staying RUNNING.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Engine.OperationGraph.Operations.Interfaces;

namespace Engine.NGraph.Runtime.Nodes.Basic
{
    [NNodeAttribute("Deactivate", "Basic")]
    public class NDeactivateNode : NIONode
    {
        internal override NResult Run(NProcessor processor)
        {
            NTarget.Get<IDeactivate>(processor).Deactivate();

            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
