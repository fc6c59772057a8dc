/*
 * End node config whose Create builds an EmptyNode; under SimpleGraph it ends the graph once its
 * node stops reporting RUNNING.
 */
using Engine.OperationGraph.Base;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
        fileName = nameof(EmptyNodeConfig),
        menuName = "OperationsGraph/Operations/EmptyNodeConfig",
        order = 0)]
    public class EmptyNodeConfig : BaseEndOperationNodeConfig
    {
        public override BaseOperationNode Create(OperationObject target)
        {
            return new EmptyNode(target, this);
        }
    }
}
