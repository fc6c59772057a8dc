/*
 * Runs one node at a time, starting from the config's init node. A chain node's result picks its
 * success, fail or cancel config, and the new node is created and initialised now but first
 * updated on the next frame. An end node keeps the graph running only while it reports RUNNING.
 */
using System;
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Graphs.Configs;

namespace Engine.OperationGraph.Graphs
{
    public class SimpleGraph : BaseOperationGraph<SimpleGraphConfig>
    {
        protected BaseOperationNode ActiveNode { get; set; }

        public SimpleGraph(OperationObject operationObject, SimpleGraphConfig config) : base(operationObject, config)
        {
        }

        private bool Update(BaseEndOperationNode node, float deltaTime)
        {
            if (node.Update(deltaTime) == OperationResult.RUNNING)
            {
                return true;
            }

            return false;
        }

        private bool Update(BaseChainOperationNode node, float deltaTime)
        {
            BaseChainOperationNodeConfig nodeConfig = node.Config;
            OperationResult result = node.Update(deltaTime);
            switch (result)
            {
                case OperationResult.SUCCESS:
                    // The node being replaced gets no Cancel call; the successor starts with Init.
                    ActiveNode = nodeConfig.SuccessNodeConfig.Create(Target);
                    ActiveNode.Init();
                    return true;
                case OperationResult.FAILED:
                    // Only configs implementing IFailableChainOperationNodeConfig have a fail
                    // path; for any other config, FAILED throws NotSupportedException.
                    if (nodeConfig is IFailableChainOperationNodeConfig failableChainOperationNodeConfig)
                    {
                        ActiveNode = failableChainOperationNodeConfig.FailNodeConfig.Create(Target);
                        ActiveNode.Init();
                        return true;
                    }

                    throw new NotSupportedException();
                case OperationResult.CANCELED:
                    ActiveNode = nodeConfig.CancelNodeConfig.Create(Target);
                    ActiveNode.Init();
                    return true;
                case OperationResult.RUNNING:
                    return true;
            }

            // Reached only for result values outside the four cases above, and it ends the graph.
            return false;
        }

        public override void Init()
        {
            ActiveNode = Config.InitNodeConfig.Create(Target);
            ActiveNode.Init();
        }

        public override bool Update(float deltaTime)
        {
            if  (ActiveNode is BaseChainOperationNode chainOperationNode)
            {
                return Update(chainOperationNode, deltaTime);
            }
            
            if (ActiveNode is BaseEndOperationNode endOperationNode)
            {
                return Update(endOperationNode, deltaTime);
            }

            // An active node that derives from neither the chain base nor the end base throws
            // here.
            throw new NotSupportedException();
        }

        public override void Cancel()
        {
            // Only the current node is cancelled; nodes already left behind are not called.
            ActiveNode.Cancel();
        }
    }
}
