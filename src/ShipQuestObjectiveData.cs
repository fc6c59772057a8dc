/*
 * Completes a ship objective when a ship of the configured type lands. For the Land kind, the
 * constructor subscribes OnShipLanded, which tells visitor ships from merchant ships by whether
 * they have a MerchantShipComponent. RetroactiveCompletionCheck instead counts ships already
 * holding a landing pad, using two ECS queries built in the constructor. The listener is removed
 * on completion, and teardown removes it only if completion has not already done so.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game;
using Unity.Entities;

public class ShipQuestObjectiveData : QuestObjectiveData
{
    ShipQuestObjectiveConfig m_shipQuestObjectiveConfig;

    /// <summary>
    /// Both queries are built for every objective kind, though only the Land kind reads them.
    /// </summary>
    EntityQuery m_visitorShip;
    EntityQuery m_merchantShip;

    public ShipQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig) : base(questObjectiveConfig)
    {
        m_questObjectiveConfig
            =
            m_shipQuestObjectiveConfig
                = (ShipQuestObjectiveConfig) questObjectiveConfig;

        // Landed spaceships without a merchant component, as OnShipLanded counts visitor ships.
        m_visitorShip = ECS.GetEntityQuery(new EntityQueryDesc
        {
            All = new[]
            {
                //Visitor Ship
                ComponentType.ReadOnly<SpaceshipTagComponent>()
                , ComponentType.ReadOnly<HasLandingPadComponent>()
            },
            None = new[] { ComponentType.ReadOnly<MerchantShipComponent>() }
        });
        
        
        // Same landing-pad filter as the visitor query but requiring the merchant component, so no
        // ship matches both queries.
        m_merchantShip = ECS.GetEntityQuery(new EntityQueryDesc
        {
            All = new[]
            {
                //Merchant Ship
                ComponentType.ReadOnly<SpaceshipTagComponent>()
                , ComponentType.ReadOnly<HasLandingPadComponent>()
                , ComponentType.ReadOnly<MerchantShipComponent>()
            }
        });
        
        if (m_shipQuestObjectiveConfig.ShipQuestObjectiveType == ShipQuestObjectiveType.Land)
        {
            EventBus.AddListener<Entity>(ShipEvents.SHIP_LANDED, OnShipLanded);
        }
    }

    public override void DestroyQuestObjectiveData()
    {
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed
            &&
            m_shipQuestObjectiveConfig.ShipQuestObjectiveType == ShipQuestObjectiveType.Land)
        {
            EventBus.RemoveListener<Entity>(ShipEvents.SHIP_LANDED, OnShipLanded);
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();
        if (m_shipQuestObjectiveConfig.ShipQuestObjectiveType == ShipQuestObjectiveType.Land)
        {
            EventBus.RemoveListener<Entity>(ShipEvents.SHIP_LANDED, OnShipLanded);
        }
    }
    
    void OnShipLanded(Entity ship)
    {
        if (m_shipQuestObjectiveConfig.ShipQuestObjectiveType == ShipQuestObjectiveType.Land)
        {
            // A ShipType other than these two cases completes nothing.
            switch (m_shipQuestObjectiveConfig.ShipType)
            {
                case ShipType.VisitorShip:
                    //HAS MERCHANT COMPONENT ? RETURN
                    if (!ship.Has<MerchantShipComponent>())
                    {
                        CompleteQuestObjective();
                    }
                    break;
                
                case ShipType.MerchantShip:
                    //IS MERCHANT SHIP?
                    if (ship.Has<MerchantShipComponent>())
                    {
                        CompleteQuestObjective();
                    }
                    break;
            }
        }
        
    }

    protected override void RetroactiveCompletionCheck()
    {
        if (m_shipQuestObjectiveConfig.ShipQuestObjectiveType == ShipQuestObjectiveType.Land)
        {
            switch (m_shipQuestObjectiveConfig.ShipType)
            {
                case ShipType.VisitorShip:
                    // CalculateEntityCount counts matching entities at the moment of the call, so
                    // a single ship already on a pad when the check runs is enough.
                    if (m_visitorShip.CalculateEntityCount() > 0)
                    {
                        CompleteQuestObjective();
                    }
                    break;

                case ShipType.MerchantShip:
                    if (m_merchantShip.CalculateEntityCount() > 0)
                    {
                        CompleteQuestObjective();
                    }
                    break;
            }
        }
    }
}
