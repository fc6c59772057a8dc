/*
 * A condition node with side effects: evaluating it tries to fill the target entity's item need
 * from warehouse storage. It returns true only when the entity has an EmployeeItemNeedComponent
 * and the warehouse holds the wanted item quantity.
 */
using UnityEngine;
using Unity.Entities;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Events;
using Oblelin.Game.Storage;
using Oblelin.Game.Item;

namespace Oblelin.Engine.ActionGraph
{
    [Node("Gameplay", "TrySatisfyEmployeeItemNeed")]
    public class TrySatisfyEmployeeItemNeedNode : ConditionNode
    {
        [Input()]
        [SerializeField]
        private GraphProperty<Entity> m_entityTarget;

        public override bool Evaluate()
        {
            if (ECS.Has<EmployeeItemNeedComponent>(m_entityTarget.Value))
            {
                EmployeeItemNeedComponent itemNeed = ECS.Get<EmployeeItemNeedComponent>(m_entityTarget.Value);
                // The need's Id and Quantity form the request. For example, Id X with Quantity 3
                // requires the warehouse to hold 3 of X.
                ItemQuantity wantedItemQuantity = new ItemQuantity(itemNeed.Id, itemNeed.Quantity);
                IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);

                if (warehouse.Has(wantedItemQuantity))
                {
                    // In the success path, the items are removed and the need component is
                    // dropped. A happiness bonus and a no-need counter, both lasting the
                    // configured number of days, are then added, followed by a NEED_SATISFIED
                    // event with true.
                    warehouse.Remove(wantedItemQuantity);
                    ECS.Remove<EmployeeItemNeedComponent>(m_entityTarget.Value);
                    int itemHappinessBonusDuration = SingletonScriptableObject<GameConfiguration>.Instance.HappinessBonusConfig.GetItemHappinessBonusDuration();
                    DynamicBuffer<HappinessBonusComponent> happinessBonuses = ECS.GetDynamicBuffer<HappinessBonusComponent>(m_entityTarget.Value);

                    // The bonus value comes from the wanted item's config Happiness, and
                    // RemainingDays starts equal to TotalDays.
                    happinessBonuses.Add(new HappinessBonusComponent
                    {
                        TotalValue = wantedItemQuantity.Config.Happiness,
                        RemainingDays = itemHappinessBonusDuration,
                        TotalDays = itemHappinessBonusDuration
                    });
                    ECS.Add(m_entityTarget.Value, new EmployeeNoNeedCounterComponent { RemainingDays = itemHappinessBonusDuration });
                    EventBus.Dispatch(VisitorEvents.NEED_SATISFIED, (m_entityTarget.Value, true));

                    return true;
                }
                // A need that cannot be met from the warehouse dispatches NEED_SATISFIED with
                // false. An entity with no need returns false without dispatching any event.
                EventBus.Dispatch(VisitorEvents.NEED_SATISFIED, (m_entityTarget.Value, false));
            }
            return false;
        }
    }
}
