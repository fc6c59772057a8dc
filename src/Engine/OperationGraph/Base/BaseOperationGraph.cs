/*
 * Abstract graph of operation nodes, driven by per-frame Update calls that return true while work
 * remains; the generic subclass also keeps a typed config.
 */
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;
using Time = UnityEngine.Time;

namespace Engine.OperationGraph.Base
{
    public abstract class BaseOperationGraph
    {
        protected OperationObject Target { get; }
        

        public bool Update()
        {
            // Uses Unity's scaled frame delta.
            return Update(Time.deltaTime);
        }

        public BaseOperationGraph(OperationObject target)
        {
            Target = target;
        }

        public abstract void Init();
        public abstract bool Update(float deltaTime);
        public abstract void Cancel();

        /// <summary>
        /// Binds method groups, so the Operation calls back into this same graph instance.
        /// </summary>
        public Operation ToOperation()
        {
            return new Operation
            {
                Init = Init,
                Condition = Update,
                Cancel = Cancel,
            };
        }
    }
    
    public abstract class BaseOperationGraph<T> : BaseOperationGraph where T : BaseOperationGraphConfig
    {
        protected T Config { get; }

        protected BaseOperationGraph(OperationObject target, T config) : base(target)
        {
            Config = config;
        }
    }
}
