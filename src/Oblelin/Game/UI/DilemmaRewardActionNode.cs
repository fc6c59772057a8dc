/*
 * An action-graph node that adds a fixed list of item rewards to the warehouse storage and then
 * hands control to the next node as an already completed task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [Node("Game/UI", "DilemmaReward")]
    public class DilemmaRewardActionNode : ExecutionNode
    {
        [SerializeField]
        private List<ItemQuantity> m_rewards;

        [HideInInspector]
        [OdinSerialize]
        private ExecutionNode m_nextNode = default;
        
        public override Task<ExecutionNode> Execute()
        {
            IStorage warehouse = Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse);
            foreach (var reward in m_rewards)
            {
                // A reward the warehouse cannot take is skipped rather than retried, and the
                // remaining rewards are still tried.
                if (warehouse.CanAdd(reward))
                {
                    warehouse.Add(reward);
                }
            }

            return Task.FromResult(m_nextNode);
        }
    }
}
