/*
 * Head node whose Run returns BREAK immediately, without touching the target or choosing an
 * output.
 */
namespace Engine.NGraph.Runtime.Nodes.Base
{
    [NNodeAttribute("BREAK", "Base", "#970b20", head: true)]
    public class NBreakNode : NInputNode
    {
        internal override NResult Run(NProcessor processor)
        {
            return NResult.BREAK;
        }
    }
}
