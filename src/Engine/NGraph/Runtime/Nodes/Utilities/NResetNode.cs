/*
 * Head node filed under Base whose Run completes at once, selects no output and has no side
 * effect.
 */
using Engine.NGraph.Runtime.Nodes.Base;

namespace Engine.NGraph.Runtime.Nodes.Utilities
{
    [NNodeAttribute("RESET", "Base", "#970b20", head: true)]
    public class NResetNode : NInputNode
    {
        internal override NResult Run(NProcessor processor)
        {
            return NResult.COMPLETE;
        }
    }
}
