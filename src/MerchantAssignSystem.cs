/*
 * Pairs merchants that have no market slot with free market slots, one slot per merchant, and then
 * raises the slot-available event. OnCreate builds both queries and makes the system update only
 * while a free slot and an unslotted merchant both exist. OnUpdate copies the free slots into a
 * reused list and walks the unslotted merchants. Each merchant takes the first slot still in the
 * list. Both links are queued in a command buffer and applied after the loop, while the need-slot
 * tag is removed at once.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Unity.Collections;
using Unity.Entities;
using Unity.Profiling;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Visitor;

public partial class MerchantAssignSystem : MainThreadSystemBase
{
    private EntityQuery m_marketSlotQuery;

    private EntityQuery m_merchantQuery;
    /// <summary>
    /// Holds the free slots copied at the start of each update. Entries are removed as they are
    /// handed out, so during the loop this list, not component state, shows which slots are still
    /// free.
    /// </summary>
    private List<Entity> marketSlotList;

    protected override void OnCreate()
    {
        base.OnCreate();
        marketSlotList = new List<Entity>();
        
        
        m_marketSlotQuery = GetEntityQuery(new EntityQueryDesc
        {
            All = new ComponentType[]
            {
                ComponentType.ReadOnly<MarketPlaceSlotTagComponent>(),
            },
            None = new ComponentType[]
            {
                ComponentType.ReadOnly<HasMerchantComponent>(),
            }
        });

        m_merchantQuery = GetEntityQuery(new EntityQueryDesc
        {
            All = new ComponentType[]
            {
                ComponentType.ReadOnly<MerchantTagComponent>(),
                ComponentType.ReadOnly<UnityInstanceComponent>(),
            },
            None = new ComponentType[]
            {
                ComponentType.ReadOnly<HasMarketPlaceSlotComponent>(),
            }
        });
        RequireForUpdate(m_marketSlotQuery);
        RequireForUpdate(m_merchantQuery);
        
    }



    protected override void OnUpdate()
    {
        marketSlotList.Clear();
        var marketSlots = m_marketSlotQuery.ToEntityArray(Allocator.Temp);
        marketSlotList.AddRange(marketSlots);
        marketSlots.Dispose();

        var ecb = new EntityCommandBuffer(Allocator.TempJob);
        Entities
            .WithStructuralChanges()
            .WithAll<MerchantTagComponent>()
            .WithNone<HasMarketPlaceSlotComponent>()
            .ForEach((Entity merchant) =>
        {
            // Once every slot has been handed out, the remaining merchants are skipped and stay
            // unslotted until a later update.
            if (marketSlotList.Count == 0)
                return;

            for (int i = 0; i < marketSlotList.Count; i++)
            {
                var marketSlot = marketSlotList[i];
                if (!EntityManager.HasComponent<HasMerchantComponent>(marketSlot))
                {
                    ecb.AddComponent(marketSlot, new HasMerchantComponent
                    {
                        Merchant = merchant
                    });
                    ecb.AddComponent(merchant, new HasMarketPlaceSlotComponent()
                    {
                        MarketPlaceSlot = marketSlot
                    });

                    if (EntityManager.HasComponent<MerchantNeedSlotTagComponent>(merchant))
                    {
                        EntityManager.RemoveComponent<MerchantNeedSlotTagComponent>(merchant);
                    }
                    
                    // Queued components are not visible to HasComponent until playback, so
                    // removing the slot here is what stops the next merchant from taking it. For
                    // example, with slots [A, B] and two merchants, the first gets A and the
                    // second gets B.
                    marketSlotList.RemoveAt(i);
                    break;
                }
            }
        }).WithoutBurst().Run();

        ecb.Playback(EntityManager);
        ecb.Dispose();
        EventBus.Dispatch(MerchantEvents.ON_MARKET_SLOT_AVAILABLE);
    }
}
