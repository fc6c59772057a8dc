/*
 * Counts the player's loot, sparkle, lootbox, harvest and fishing results by listening on the
 * event bus between Enable and Disable. Each handler raises its counter and dispatches the new
 * running total on a matching telemetry event, so listeners receive totals rather than deltas.
 * Serialize hands back the live object, and Deserialize copies counts from another instance of
 * this class.
 */
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Engine;
using Oblelin.Game.Fishing;
using Oblelin.Game.Harvesting;
using Oblelin.Game.Item;
using Oblelin.Game.Loot;
using Game.Character.Scripts.Mastery;
using Unity.Properties;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Oblelin.Game
{
    public class LootTelemetryData : ITelemetryData
    {
        /// <summary>
        /// Total amount of loot objects that the player has collected from all sources including lootboxes and secret sparkles
        /// </summary>
        [CreateProperty]
        private int m_lootItemCollectedCount = 0;
        
        /// <summary>
        /// Total amount of secret sparkles collected by the player
        /// </summary>
        [CreateProperty]
        private int m_sparkleCollectedCount = 0;
        
        /// <summary>
        /// Total amount of looboxes opened by the player
        /// </summary>
        [CreateProperty]
        private int m_lootboxOpenedCount = 0;
        
        /// <summary>
        /// Total amount of minerals extracted (from all types of resources)
        /// </summary>
        [CreateProperty]
        private int m_mineralsExtractedCount = 0;
        
        /// <summary>
        /// Total amount of organic materials gathered (from all types of resources)
        /// </summary>
        [CreateProperty]
        private int m_organicMaterialsGatheredCount = 0;
        
        /// <summary>
        /// Total amount of fish cauight (from all types of fish)
        /// </summary>
        [CreateProperty]
        private int m_fishCaughtCount = 0;
        
        /// <inheritdoc cref="m_lootItemCollectedCount"/>
        public int LootItemCollectedCount => m_lootItemCollectedCount;
        
        /// <inheritdoc cref="m_sparkleCollectedCount"/>
        public int SparkleCollectedCount => m_sparkleCollectedCount;
        
        /// <inheritdoc cref="m_lootboxOpenedCount"/>
        public int LootboxOpenedCount => m_lootboxOpenedCount;
        
        /// <inheritdoc cref="m_mineralsExtractedCount"/>
        public int MineralsExtractedCount => m_mineralsExtractedCount;
        /// <inheritdoc cref="m_organicMaterialsGatheredCount"/>
        public int OrganicMaterialsGatheredCount => m_organicMaterialsGatheredCount;
        
        /// <inheritdoc cref="m_fishCaughtCount"/>
        public int FishCaughtCount => m_fishCaughtCount;

        /// <summary>
        /// Copies the six counts from the given instance and raises no telemetry events for the
        /// restored values.
        /// </summary>
        public void Deserialize(object data)
        {
            if (data is LootTelemetryData lootTelemetryData)
            {
                m_lootItemCollectedCount = lootTelemetryData.LootItemCollectedCount;
                m_sparkleCollectedCount = lootTelemetryData.SparkleCollectedCount;
                m_lootboxOpenedCount = lootTelemetryData.LootboxOpenedCount;
                m_mineralsExtractedCount = lootTelemetryData.MineralsExtractedCount;
                m_organicMaterialsGatheredCount = lootTelemetryData.OrganicMaterialsGatheredCount;
                m_fishCaughtCount = lootTelemetryData.FishCaughtCount;
                return;
            }

            // Any other type, including null, leaves the counts unchanged and only logs an error.
            Debug.LogError("Invalid loot telemetry data");
        }

        /// <summary>
        /// Removes exactly the four handlers Enable adds, with the same events and payload types.
        /// </summary>
        public void Disable()
        {
            EventBus.RemoveListener<LootSpawnerType>(LootEvents.LOOTBOX_OPENED, OnLootOpened);
            EventBus.RemoveListener<ItemQuantity>(LootEvents.LOOT_COLLECTED, OnLootCollected);
            EventBus.RemoveListener<IReadOnlyList<ItemQuantity>>(HarvesterEvents.HARVEST_ITEMS_COLLECTED, OnHarvestItemAdded);
            EventBus.RemoveListener<ItemQuantity>(FishingEvents.FISH_CAUGHT, OnFishCaught);
        }

        /// <summary>
        /// Subscribing leaves the counts untouched, so restored totals carry on from where they
        /// were.
        /// </summary>
        public void Enable()
        {
            EventBus.AddListener<LootSpawnerType>(LootEvents.LOOTBOX_OPENED, OnLootOpened);
            EventBus.AddListener<ItemQuantity>(LootEvents.LOOT_COLLECTED, OnLootCollected);
            EventBus.AddListener<IReadOnlyList<ItemQuantity>>(HarvesterEvents.HARVEST_ITEMS_COLLECTED, OnHarvestItemAdded);
            EventBus.AddListener<ItemQuantity>(FishingEvents.FISH_CAUGHT, OnFishCaught);
        }

        private void OnLootOpened(LootSpawnerType lootSpawnerType)
        {
            // Only CHEST and SPARKLE spawners are counted; any other spawner type is ignored with
            // no event.
            switch (lootSpawnerType)
            {
                case LootSpawnerType.CHEST:
                    m_lootboxOpenedCount++;
                    // Dispatches after the increment, so the first chest sends 1.
                    EventBus.Dispatch(TelemetryEvents.ON_LOOT_BOXES_OPENED_INCREASED, m_lootboxOpenedCount);
                    break;
                case LootSpawnerType.SPARKLE:
                    m_sparkleCollectedCount++;
                    EventBus.Dispatch(TelemetryEvents.ON_SECRET_SPARKLES_COLLECTED_INCREASED, m_sparkleCollectedCount);
                    break;
            }
        }

        private void OnLootCollected(ItemQuantity _)
        {
            // Counts one per collect event, whatever quantity the ItemQuantity carries, unlike
            // fishing and harvesting, which add quantities.
            m_lootItemCollectedCount++;
            EventBus.Dispatch(TelemetryEvents.ON_LOOT_OBJECTS_COLLECTED_INCREASED, m_lootItemCollectedCount);
        }

        private void OnHarvestItemAdded(IReadOnlyList<ItemQuantity> harvestedItems)
        {
            // Sums the batch first, so one harvest event sends at most one event per category:
            // Extraction 3, Gathering 2 and Extraction 4 add 7 minerals and 2 organics.
            int mineralsExtracted = 0;
            int organicMaterialsGathered = 0;
            foreach (ItemQuantity itemQuantity in harvestedItems)
            {
                // Items whose mastery type is neither Extraction nor Gathering add to neither
                // total.
                if (itemQuantity.Config.HarvestingMasteryType == NonCombatMasteryType.Extraction)
                {
                    mineralsExtracted += itemQuantity.Quantity; 
                }
                else if (itemQuantity.Config.HarvestingMasteryType == NonCombatMasteryType.Gathering)
                {
                    organicMaterialsGathered += itemQuantity.Quantity;
                }
            }

            // A batch with no items of a category leaves that count untouched and dispatches
            // nothing for it.
            if (mineralsExtracted > 0)
            {
                m_mineralsExtractedCount += mineralsExtracted;
                EventBus.Dispatch(TelemetryEvents.ON_MINERALS_EXTRACTED_INCREASED, m_mineralsExtractedCount);
            }

            if (organicMaterialsGathered > 0)
            {
                m_organicMaterialsGatheredCount += organicMaterialsGathered;
                EventBus.Dispatch(TelemetryEvents.ON_ORGANIC_MATERIALS_GATHERED_INCREASED, m_organicMaterialsGatheredCount);
            }
        }
        
        private void OnFishCaught(ItemQuantity itemQuantity)
        {
            // Adds the caught quantity, so one catch of 3 fish raises the total by 3.
            m_fishCaughtCount += itemQuantity.Quantity;
            EventBus.Dispatch(TelemetryEvents.ON_FISH_CAUGHT_INCREASED, m_fishCaughtCount);
        }
        
        public object Serialize()
        {
            // Returns the live object rather than a snapshot; later handler calls change what the
            // caller holds.
            return this;
        }
        
        public void Clear()
        {
            // Resets counts without dispatching, so listeners keep the old totals until the next
            // increase.
            m_lootItemCollectedCount = 0;
            m_sparkleCollectedCount = 0;
            m_lootboxOpenedCount = 0;
            m_mineralsExtractedCount = 0;
            m_organicMaterialsGatheredCount = 0;
            m_fishCaughtCount = 0;
        }
    }
}
