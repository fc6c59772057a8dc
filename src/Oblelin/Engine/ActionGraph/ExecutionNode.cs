using System.Threading.Tasks;

namespace Oblelin.Engine.ActionGraph
{
    /// <summary>
    /// A node that performs an action and returns the next node to execute.
    /// </summary>
    [NodeColor(0.01f, 0.4f, 0.03f, 1)]
    public abstract class ExecutionNode : Node
    {
        #region Public Methods
        /// <summary>
        /// Returns the next node, or null to end the run. The node returned must belong to the
        /// running graph, or the run stops.
        /// </summary>
        public abstract Task<ExecutionNode> Execute();
        #endregion
    }
}
