/*
 * Node config with success and cancel successor configs; SimpleGraph creates the success node on
 * SUCCESS and the cancel node on CANCELED, so both must be assigned.
 */
using UnityEngine;

namespace Engine.OperationGraph.Base
{
    public abstract class BaseChainOperationNodeConfig : BaseOperationNodeConfig, IChainOperationNodeConfig
    {
        [SerializeField] 
        private BaseOperationNodeConfig m_successNodeConfig;
        
        [SerializeField] 
        private BaseOperationNodeConfig m_cancelNodeConfig;

        public BaseOperationNodeConfig SuccessNodeConfig => m_successNodeConfig;

        public BaseOperationNodeConfig CancelNodeConfig => m_cancelNodeConfig;
    }
}
