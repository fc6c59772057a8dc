/*
 * Calls Activate on the processor's IActivate target and completes through Output in the same
 * call, never staying RUNNING.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Engine.OperationGraph.Operations.Interfaces;

namespace Engine.NGraph.Runtime.Nodes.Basic
{
    [NNodeAttribute("Activate", "Basic")]
    public class NActivateNode : NIONode
    {
        internal override NResult Run(NProcessor processor)
        {
            NTarget.Get<IActivate>(processor).Activate();

            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
