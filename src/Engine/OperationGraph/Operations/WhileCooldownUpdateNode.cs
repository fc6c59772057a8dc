/*
 * Chain node that holds the graph while the target's cooldown is active, advancing the cooldown
 * once per Update, and then reports SUCCESS.
 */
using Engine.OperationGraph.Base;
using Engine.OperationGraph.Operations.Configs;
using Engine.OperationGraph.Operations.Interfaces;

namespace Engine.OperationGraph.Operations
{
    public class WhileCooldownUpdateNode : BaseChainOperationNode
    {
        private ICooldown m_cooldown;

        public WhileCooldownUpdateNode(OperationObject operationObject, WhileCooldownUpdateNodeConfig config) : base(operationObject, config)
        {

        }

        public override void Init()
        {
            // Init must run before Update, which dereferences this field.
            m_cooldown = Target.Get<ICooldown>();
        }

        public override void Cancel()
        {

        }

        public override OperationResult Update(float deltaTime)
        {
            // deltaTime is not used, because the cooldown advances through its own UpdateCooldown;
            // each result passes through Config.Debug.
            if (m_cooldown.IsCooldown)
            {
                m_cooldown.UpdateCooldown();
                return Config.Debug(OperationResult.RUNNING);
            }
            return Config.Debug(OperationResult.SUCCESS);
        }
    }
}
