/*
 * Gives each visitor lacking a purchase order one drawn at random from the configured orders the
 * player's level unlocks, weighted toward higher required levels. Orders are sorted once at
 * creation. On each update, GetAvailablePurchaseOrderList filters them, GenerateOrderWeight writes
 * a weight into every entry, and GeneratePurchaseOrderID returns an index into that filtered list.
 * Components are queued on the BeginInitialization command buffer, and the system runs only while
 * a player character with a Unity instance exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Oblelin.Game.PurchaseOrder;
using Game.General.Scripts.Player;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using Unity.Profiling;


public class PurchaseOrderSystem : MainThreadSystemBase
{
    protected override void OnCreate()
    {
        base.OnCreate();

        // Ascending order matters: the filtered list keeps it, so the last ExtraWeightRange
        // entries in GenerateOrderWeight are the highest-level ones.
        List<PurchaseOrderInfo> tempList = GameConfiguration.Instance.PurchaseOrderFacilityConfig.PurchaseOrders
            .OrderBy(order => order.RequirePlayerLevel).ToList();

        m_purchaseOrderList = tempList;

        // query 條件：PlayerCharacterComponent 必須存在才觸發 system（以及要求其他 component 存在）
        EntityQuery visitorPlayerCharacterQuery = EntityManager.CreateEntityQuery(
            ComponentType.ReadOnly<PlayerCharacterComponent>(),
            ComponentType.ReadOnly<UnityInstanceComponent>());

        RequireForUpdate(visitorPlayerCharacterQuery);
    }

    protected override void OnUpdate()
    {
        // Queued components appear only when that system plays the buffer back, not during this
        // update.
        EntityCommandBuffer ecb = World.GetExistingSystemManaged<BeginInitializationEntityCommandBufferSystem>()
            .CreateCommandBuffer();

        // A visitor keeps the order it was given (a loaded save's visitors come back with theirs).
        Entities
            .WithAll<VisitorTagComponent>()
            .WithNone<PurchaseOrderComponent>()
            .WithChangeFilter<VisitorTagComponent>()
            .WithName("OnUpdate_LambdaJob0")
            .WithoutBurst()
            .ForEach((Entity entity) =>
            {
                bool isMerchant = EntityManager.HasComponent<MerchantTagComponent>(entity);

                List<PurchaseOrderInfo> availablePurchaseOrderInfos = GetAvailablePurchaseOrderList();

                // With nothing unlocked the visitor gets no order; the change filter skips it
                // until its chunk's VisitorTagComponent is written again.
                if (availablePurchaseOrderInfos.Count == 0)
                {
                    return;
                }

                ecb.AddComponent(entity, new PurchaseOrderComponent()
                {
                    PurchaseOrderID = GeneratePurchaseOrderID(availablePurchaseOrderInfos),
                    IsMerchant = isMerchant
                });
            }).Run();
    }
    
    /// <summary>
    /// Linear weights for lower entries, powered weights for the last ExtraWeightRange. Example:
    /// levels [1,2,3,4], range 2, exponent 2 give weights 1,2,9,16, total 28. If the range is at
    /// least the count, every entry is powered.
    /// </summary>
    private int GenerateOrderWeight(List<PurchaseOrderInfo> availablePurchaseOrderInfos)
    {
        var purchaseOrderFacilityConfig = GameConfiguration.Instance.PurchaseOrderFacilityConfig;
        var totalWeight = 0;
        for (var i = 0; i < availablePurchaseOrderInfos.Count; i++)
        {
            var weight = 0;
            if (i < availablePurchaseOrderInfos.Count - purchaseOrderFacilityConfig.ExtraWeightRange)
            {
                weight = availablePurchaseOrderInfos[i].RequirePlayerLevel;
            }
            else
            {
                // The cast truncates any fractional result of Math.Pow.
                weight = (int)Math.Pow(availablePurchaseOrderInfos[i].RequirePlayerLevel, purchaseOrderFacilityConfig.ExtraWeightExponent);
            }
            totalWeight += weight;
            // PurchaseOrderInfo must be a class for this assignment to compile, so the weight is
            // stored on the shared config objects.
            availablePurchaseOrderInfos[i].CalculateWeight = weight;
        }

        return totalWeight;
    }
    
    private List<PurchaseOrderInfo> m_purchaseOrderList;

    private List<PurchaseOrderInfo> GetAvailablePurchaseOrderList()
    {
        var avilablePurchaseOrderList = new List<PurchaseOrderInfo>();
        foreach (PurchaseOrderInfo order in m_purchaseOrderList)
        {
            // The player's level is read anew for each order.
            var playerLevel = GameData.Instance.Player.GetComponent<PlayerCharacterLogic>().LevelData.Level;
            if (order.RequirePlayerLevel <= playerLevel)
            {
                avilablePurchaseOrderList.Add(order);
            }
        }

        return avilablePurchaseOrderList;
    }

    /// <summary>
    /// Walks cumulative normalized weights until they pass a uniform draw. With weights 1,2,9,16
    /// (total 28) the running sums are about 0.036, 0.107, 0.429 and 1.0, so a draw of 0.5 selects
    /// index 3.
    /// </summary>
    private int GeneratePurchaseOrderID(List<PurchaseOrderInfo> availablePurchaseOrderInfos)
    {
        int totalWeight = GenerateOrderWeight(availablePurchaseOrderInfos);
        
        // 用加權的方式產生一個行為訂單的ID
        float randomValue = UnityEngine.Random.Range(0f, 1f);

        int selectIndex = -1;

        float currentWeight = 0f;
        for (int i = 0; i < availablePurchaseOrderInfos.Count; i++)
        {
            float t = (float)availablePurchaseOrderInfos[i].CalculateWeight / totalWeight;
            currentWeight += t;
            if (currentWeight > randomValue)
            {
                selectIndex = i;
                break;
            }
        }

        // 處理相同weight的情況，這樣才能平均的random到
        if (selectIndex == 0)
        {
            return selectIndex;
        }

        List<int> sameWeightList = new List<int>() { selectIndex };

        // Only entries after the selected one are compared, so equal-weight entries before it are
        // never added.
        for (int i = selectIndex + 1; i < availablePurchaseOrderInfos.Count; i++)
        {
            if (availablePurchaseOrderInfos[i].CalculateWeight == availablePurchaseOrderInfos[selectIndex].CalculateWeight)
            {
                sameWeightList.Add(i);
            }
        }

        // The int overload excludes the upper bound, so the result is a valid list index.
        int randomIndex = UnityEngine.Random.Range(0, sameWeightList.Count);
        return sameWeightList[randomIndex];
    }
}
