/*
 * Completes through Output in the same call it runs, with no waiting and no side effect in its own
 * code.
 */
using Engine.NGraph.Runtime.Nodes.Base;

namespace Engine.NGraph.Runtime.Nodes.Utilities
{
    [NNodeAttribute("Delay", "Utilities", "#34495E")]
    public class NDelayNode : NIONode
    {
        internal override NResult Run(NProcessor processor)
        {
            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
