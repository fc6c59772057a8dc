/*
 * Empty class with no members and no base type.
 */
using Engine.OperationGraph.Base;

namespace Engine.OperationGraph.Operations.Configs
{
    public class ChainNodeConfig
    {
    }
}
