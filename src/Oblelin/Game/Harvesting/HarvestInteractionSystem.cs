/*
 * Turns harvest and cleanup requests into warehouse items and mastery points. The two start-event
 * handlers tag each eligible resource node with a HarvestInteractionComponent that names the
 * acting character. CollectHarvestedResources then goes through the tagged nodes and builds a drop
 * from the node's current grow stage. Each item stack goes into the warehouse only if it fits, and
 * only stored stacks are added to the item tally and the per-character mastery totals.
 * DispatchHarvestingMasteryPoints later sends out those mastery totals and clears them.
 */
#nullable enable
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Game.Harvesting;
using Oblelin.Game.Harvesting.HarvesterBuilding;
using Oblelin.Game.Item;
using Oblelin.Game.Phase;
using Oblelin.Game.ResourceNodes;
using Oblelin.Game.Research;
using Oblelin.Game.Storage;
using Game.Character.Scripts.Mastery;
using Game.Harvesting.Scripts;
using Unity.Entities;
using Unity.Profiling;
using UnityEngine;
using GrowStageComponent = Oblelin.Game.ResourceNodes.GrowStageComponent;
using ConfigComponent = Engine.GeneralECS.Runtime.Common.ConfigComponent;
using Oblelin.Game.Damages.Battle.Data;

namespace Oblelin.Game.Harvesting
{
    /// <summary>
    /// Pairs one dropped stack with whether the warehouse took it; stacks that did not fit still
    /// appear in a drop with the flag false.
    /// </summary>
    public readonly struct HarvestResultItem
    {
        public readonly ItemQuantity HarvestItem;
        public readonly bool HasStoredIntoWarehouse;

        public HarvestResultItem(ItemQuantity itemQuantity, bool hasStored)
        {
            HarvestItem = itemQuantity;
            HasStoredIntoWarehouse = hasStored;
        }
    }

    [UpdateBefore(typeof(DaySystem))]
    public partial class HarvestInteractionSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Running tally of stored stacks, merged by item id, so each item id appears at most once.
        /// </summary>
        private readonly List<ItemQuantity> m_harvestedItems = new List<ItemQuantity>();

        /// <summary>
        /// Mastery points per character per mastery type, filled by AddMasteryPoints and emptied by
        /// DispatchHarvestingMasteryPoints.
        /// </summary>
        private readonly Dictionary<Entity, Dictionary<NonCombatMasteryType, float>> m_masteryData =
            new Dictionary<Entity, Dictionary<NonCombatMasteryType, float>>();

        protected override void OnCreate()
        {
            base.OnCreate();
            EventBus.AddListener<HarvestStartData>(HarvesterEvents.HARVEST_INTERACTION_START, OnHarvesterInteraction);
            EventBus.AddListener<HarvestStartData>(HarvesterEvents.CLEANUP_INTERACTION_START, OnCleanupInteraction);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventBus.RemoveListener<HarvestStartData>(HarvesterEvents.HARVEST_INTERACTION_START,
                OnHarvesterInteraction);
            EventBus.RemoveListener<HarvestStartData>(HarvesterEvents.CLEANUP_INTERACTION_START,
                OnCleanupInteraction);
        }

        /// <summary>
        /// Nodes that carry a respawn component are skipped. Despawn tagging and removal of the
        /// interaction tag go through the command buffer, so they take effect when the buffer plays
        /// back, not inside the loop.
        /// </summary>
        private void CollectHarvestedResources(EntityCommandBuffer ecb)
        {
            Entities
                .ForEach((Entity entity, in UnityInstanceComponent instanceComponent, in ConfigComponent configComponent,
                    in GrowStageComponent growStageComponent, in HarvestInteractionComponent interactionComponent) =>
                {
                    // The node's config gives the grow-stage definition for its current stage, and
                    // that definition decides what the drop contains.
                    var stage = EntityManagerHelper.GetConfig<ResourceNodeConfig>(EntityManager, configComponent)
                        .GetGrowStage(growStageComponent.Stage);
                    var character = interactionComponent.Character;
                    var drop = CreateDrop(character, stage);
                    if (drop.Count > 0)
                    {
                        // The event is sent only when the drop has entries, and it carries the
                        // node instance's world position along with the results.
                        EventBus.Dispatch<(IReadOnlyList<HarvestResultItem>, Vector3)>(HarvesterEvents.HARVEST_ITEM_ADD,
                            (drop, instanceComponent.Instance.transform.position));
                    }

                    // Collection-complete is sent for every processed node, even when the drop is
                    // empty.
                    EventBus.Dispatch(ResourceNodeEvents.COLLECTION_COMPLETE, entity);
                    // Nodes with a LodestoneComponent are not marked for despawn, so they stay in
                    // the world after being harvested.
                    if (!EntityManager.HasComponent<LodestoneComponent>(entity))
                    {
                        ecb.AddComponent<ResourceDespawnComponent>(entity);
                    }

                    ecb.RemoveComponent<HarvestInteractionComponent>(entity);
                }).WithNone<ResourceNodeRespawnComponent>().WithStructuralChanges().Run();
        }

        /// <summary>
        /// Merges a stack into the tally by ItemID. For example, a tally of (wood, 3) plus (wood,
        /// 2) becomes (wood, 5), while (stone, 1) is appended as a new entry.
        /// </summary>
        private void AddHarvestedItems(ItemQuantity harvestedItem)
        {
            var found = false;
            for (var i = 0; i < m_harvestedItems.Count; i++)
            {
                if (m_harvestedItems[i].ItemID == harvestedItem.ItemID)
                {
                    // The element is read out, changed and written back, so the new quantity
                    // sticks even if ItemQuantity is a value type.
                    var copy = m_harvestedItems[i];
                    copy.Quantity += harvestedItem.Quantity;
                    m_harvestedItems[i] = copy;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                m_harvestedItems.Add(harvestedItem);
            }
        }

        /// <summary>
        /// Adds HarvestingMasteryPoints times the quantity to the character's total for the item's
        /// mastery type. For example, 2.5 points times 3 items adds 7.5.
        /// </summary>
        private void AddMasteryPoints(Entity character, ItemQuantity harvestedItem)
        {
            if (!m_masteryData.TryGetValue(character, out var masteryValues))
            {
                masteryValues = new Dictionary<NonCombatMasteryType, float>();
                m_masteryData.Add(character, masteryValues);
            }

            var item = harvestedItem.Config;
            var itemCount = harvestedItem.Quantity;
            var masteryType = item.HarvestingMasteryType;
            // When the type has no entry yet, value comes out as 0, so the sum below starts from
            // zero.
            if (!masteryValues.TryGetValue(masteryType, out var value))
            {
                masteryValues.Add(masteryType, 0);
            }

            value += item.HarvestingMasteryPoints * itemCount;
            masteryValues[masteryType] = value;
        }

        private void OnHarvesterInteraction(HarvestStartData data)
        {
            for (var i = 0; i < data.ResourceNodes.Count; i++)
            {
                var entity = data.ResourceNodes[i];
                if (!HarvesterHelper.IsHarvestable(EntityManager, entity)) continue;
                // This is the EntityManager itself and not a command buffer, so the component is
                // added at once.
                var ecb = EntityManager;
                ecb.AddComponentData(entity, new HarvestInteractionComponent { Character = data.Character });
            }
        }

        private void OnCleanupInteraction(HarvestStartData data)
        {
            for (var i = 0; i < data.ResourceNodes.Count; i++)
            {
                var entity = data.ResourceNodes[i];
                if (!HarvesterHelper.IsCleanuppable(EntityManager, entity)) continue;
                // The node is collected for the cleaning character and also gets the skip-stage tag.
                EntityManager.AddComponentData(entity, new HarvestInteractionComponent { Character = data.Character });
                EntityManager.AddComponent<HarvestSkipStageComponent>(entity);
            }
        }
        
        /// <summary>
        /// The main drop always comes first, and the extra drop is added only when the stage has
        /// one.
        /// </summary>
        private List<HarvestResultItem> CreateDrop(Entity character, ResourceGrowStage stage)
        {
            var result = new List<HarvestResultItem>();
            var mainDrop = CreateMainDropResources(character, stage);
            result.AddRange(mainDrop);
    
            if (stage.HasExtraDrop)
            {
                var extraDrop = CreateExtraDropResources(character, stage);
                result.AddRange(extraDrop);
            }

            return result;
        }

        /// <summary>
        /// Each main item can gain one extra unit from a mastery roll for its harvesting type. For
        /// example, a base quantity of 2 with a successful roll gives 3.
        /// </summary>
        private List<HarvestResultItem> CreateMainDropResources(Entity character, ResourceGrowStage stage)
        {
            var resultItems = new List<HarvestResultItem>();
            for (var j = 0; j < stage.MainDropItems.Length; j++)
            {
                var mainDrop = stage.MainDropItems[j];
                var masteryType = mainDrop.Config.HarvestingMasteryType;
                var extraDrop = NonCombatMasteryHelper.RollHarvestingExtraItemChance(character, masteryType);
                var drop = new ItemQuantity(mainDrop.Config, mainDrop.Quantity + (extraDrop ? 1 : 0));
                
                // Each stack is stored or rejected as a whole; a rejected stack gives no tally
                // entry and no mastery points.
                var hasAdded = AddItemsToInventory(character, drop);
                resultItems.Add(new HarvestResultItem(drop, hasAdded));
            }
            
            return resultItems;
        }

        /// <summary>
        /// Returns no item or one item. TryGetLootOnce decides, using the research rare-drop
        /// modifier, whether the table pays out at all, and RollOnceFromTable then picks the item.
        /// </summary>
        private List<HarvestResultItem> CreateExtraDropResources(Entity character, ResourceGrowStage stage)
        {
            var resultItems = new List<HarvestResultItem>();
            var modifier = ResearchEffectGetter<ResourceNodeRareDropModifierComponent>.GetModifier();
            var extraTable = stage.ExtraDropTable;
            if (ItemLootTable.TryGetLootOnce(extraTable, modifier))
            {
                var oneItem = ItemLootTable.RollOnceFromTable(extraTable);
                var hasAdded = AddItemsToInventory(character, oneItem);
                resultItems.Add(new HarvestResultItem(oneItem, hasAdded));
            }
            
         
            return resultItems;
        }

        private bool AddItemsToInventory(Entity character, ItemQuantity itemQuantity)
        {
            // Only the warehouse is tried, and if it lacks room the method returns false before
            // changing any state.
            var storage = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
            if (!storage.CanAdd(itemQuantity)) return false;
            
            storage.Add(itemQuantity);
            AddHarvestedItems(itemQuantity);
            
            // Mastery is credited after storing, so the points reflect only the items that were
            // actually kept.
            AddMasteryPoints(character, itemQuantity);

            return true;
        }


        /// <summary>
        /// Sends one broadcast per character and mastery type, carrying the character, the type and
        /// the summed points. It then clears the totals so the next batch starts from zero.
        /// </summary>
        private void DispatchHarvestingMasteryPoints()
        {
            foreach (var kvp in m_masteryData)
            {
                var character = kvp.Key;
                var masteryPoints = kvp.Value;
                foreach (var mastery in masteryPoints)
                {
                    var data = (character, mastery.Key, mastery.Value);
                    EventBus.Broadcast(MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED, data, character);
                }
            }

            m_masteryData.Clear();
        }
    }
}
