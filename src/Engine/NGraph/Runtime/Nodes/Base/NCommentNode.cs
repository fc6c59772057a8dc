/*
 * Comment node: running it completes at once, selects no output and has no effect on the target.
 */
namespace Engine.NGraph.Runtime.Nodes.Base
{
    [NNodeAttribute("COMMENT", "Base", "#f95925", comment: true)]
    [System.Serializable]
    public class NCommentNode : NInputNode
    {
        internal override NResult Run(NProcessor processor)
        {
            return NResult.COMPLETE;
        }
    }
}
