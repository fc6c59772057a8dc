/*
 * Nodes are initialised, then updated each frame until they stop reporting RUNNING, and Cancel
 * aborts them; the generic base stores the target and the typed config.
 */
namespace Engine.OperationGraph.Base
{
    public abstract class BaseOperationNode
    {
        public abstract void Init();
        public abstract void Cancel();
        public abstract OperationResult Update(float deltaTime);
    }
    
    public abstract class BaseOperationNode<T> : BaseOperationNode where T : IOperationNodeConfig
    {
        protected OperationObject Target { get; }
        
        public T Config { get; }

        protected TConfig GetConfig<TConfig>() where TConfig : UnityEngine.ScriptableObject, IOperationNodeConfig
        {
            // Uses as, so the result is null when Config is not a TConfig.
            return Config as TConfig;
        }

        public BaseOperationNode(OperationObject operationObject, T config)
        {
            Target = operationObject;
            Config = config;
        }
    }
}
