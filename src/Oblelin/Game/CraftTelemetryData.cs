/*
 * Counts crafting-side activity heard on EventBus: scraps salvaged, items recycled, energy
 * produced, items crafted, dishes cooked, researches completed, and buildings constructed or
 * repaired. Enable registers seven handlers and Disable removes the same seven. Two of the
 * handlers share ProductionEvents.ON_CRAFTED and split it by item type. One construct event feeds
 * two counters, chosen by the building's init source. Each handler that changes a counter then
 * dispatches the new total on its own TelemetryEvents channel. Serialize returns the live object,
 * Deserialize copies all eight counters from another instance, and Clear zeroes them without
 * dispatching anything.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Building;
using Oblelin.Game.Production;
using Oblelin.Game.Production.Recycling;
using Oblelin.Game.Research;
using UnityEngine;
using Unity.Properties;

namespace Oblelin.Game
{
    public class CraftTelemetryData : ITelemetryData
    {
        /// <summary>
        /// CreateProperty exposes these private counters to Unity.Properties, for example for UI
        /// data binding.
        /// </summary>
        [CreateProperty]
        private int m_scrapsSalvagedCount = 0;
        [CreateProperty]
        private int m_itemsRecycledCount = 0;
        [CreateProperty]
        private int m_energyProducedCount = 0;
        [CreateProperty]
        private int m_itemCraftedCount = 0;
        [CreateProperty]
        private int m_dishesCookedCount = 0;
        [CreateProperty]
        private int m_researchesCompletedCount = 0;
        [CreateProperty]
        private int m_buildingConstructedCount = 0;
        [CreateProperty]
        private int m_buildingRepairedCount = 0;

        public int ScrapsSalvagedCount => m_scrapsSalvagedCount;
        public int ItemsRecycledCount => m_itemsRecycledCount;
        public int EnergyProducedCount => m_energyProducedCount;
        public int ItemsCraftedCount => m_itemCraftedCount;
        public int DishesCookedCount => m_dishesCookedCount;
        public int ResearchesCompletedCount => m_researchesCompletedCount;
        public int BuildingsConstructedCount => m_buildingConstructedCount;
        public int BuildingsRepairedCount => m_buildingRepairedCount;

        /// <summary>
        /// A wrong type or null logs an error and keeps the current counts. Otherwise all eight
        /// fields are copied.
        /// </summary>
        public void Deserialize(object data)
        {
            if (data is CraftTelemetryData dataCasted)
            {
                m_scrapsSalvagedCount = dataCasted.ScrapsSalvagedCount;
                m_itemsRecycledCount = dataCasted.ItemsRecycledCount;
                m_energyProducedCount = dataCasted.EnergyProducedCount;
                m_itemCraftedCount = dataCasted.ItemsCraftedCount;
                m_dishesCookedCount = dataCasted.DishesCookedCount;
                m_researchesCompletedCount = dataCasted.ResearchesCompletedCount;
                m_buildingConstructedCount = dataCasted.BuildingsConstructedCount;
                m_buildingRepairedCount = dataCasted.BuildingsRepairedCount;
            }
            else
            {
                Debug.LogError("Invalid craft telemetry data");
            }
        }

        public void Disable()
        {
            EventBus.RemoveListener<Item.ItemQuantity>(ProductionEvents.ON_CRAFTED, OnCraftedItemAdd);
            EventBus.RemoveListener<Item.ItemQuantity>(RecyclerEvents.ON_SALVAGED, OnScrapsSalvaged);
            EventBus.RemoveListener<Item.ItemQuantity>(RecyclerEvents.ON_DISASSEMBLED, OnItemRecycled);
            EventBus.RemoveListener<int>(RecyclerEvents.ON_ENERGY_PRODUCED, OnEnergyProduced);
            EventBus.RemoveListener<Item.ItemQuantity>(ProductionEvents.ON_CRAFTED, OnDishCooked);
            EventBus.RemoveListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_RESEARCHED, OnResearchCompleted);
            EventBus.RemoveListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingContructed);
        }

        public void Enable()
        {
            // ON_CRAFTED gets two listeners. Each one ignores the item types the other counts, so
            // a single craft adds to at most one counter.
            EventBus.AddListener<Item.ItemQuantity>(ProductionEvents.ON_CRAFTED, OnCraftedItemAdd);
            EventBus.AddListener<Item.ItemQuantity>(RecyclerEvents.ON_SALVAGED, OnScrapsSalvaged);
            EventBus.AddListener<Item.ItemQuantity>(RecyclerEvents.ON_DISASSEMBLED, OnItemRecycled);
            EventBus.AddListener<int>(RecyclerEvents.ON_ENERGY_PRODUCED, OnEnergyProduced);
            EventBus.AddListener<Item.ItemQuantity>(ProductionEvents.ON_CRAFTED, OnDishCooked);
            EventBus.AddListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_RESEARCHED, OnResearchCompleted);
            EventBus.AddListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingContructed);
        }

        private void OnCraftedItemAdd(Item.ItemQuantity itemQuantity)
        {
            // Equipment and Resource add their quantity here, while Cuisine and any other type add
            // nothing. Crafting 2 pieces of equipment with 4 already counted dispatches 6.
            if (itemQuantity.Config.ItemType == Item.ItemType.Equipment || itemQuantity.Config.ItemType == Item.ItemType.Resource)
            {
                m_itemCraftedCount += itemQuantity.Quantity;
                EventBus.Dispatch(TelemetryEvents.ON_ITEMS_CRAFTED_INCREASED, m_itemCraftedCount);
            }
        }

        private void OnDishCooked(Item.ItemQuantity itemQuantity)
        {
            // Only Cuisine counts as a dish. Equipment and resources are left to OnCraftedItemAdd.
            if (itemQuantity.Config.ItemType == Item.ItemType.Cuisine)
            {
                m_dishesCookedCount += itemQuantity.Quantity;
                EventBus.Dispatch(TelemetryEvents.ON_DISHES_COOKED_INCREASED, m_dishesCookedCount);
            }
        }

        private void OnScrapsSalvaged(Item.ItemQuantity itemQuantity)
        {
            m_scrapsSalvagedCount += itemQuantity.Quantity;
            EventBus.Dispatch(TelemetryEvents.ON_SCRAPS_SALVAGED_INCREASED, m_scrapsSalvagedCount);
        }

        private void OnItemRecycled(Item.ItemQuantity itemQuantity)
        {
            // Adds the quantity carried by each disassembly event, not one per event.
            m_itemsRecycledCount += itemQuantity.Quantity;
            EventBus.Dispatch(TelemetryEvents.ON_ITEMS_RECYCLED_INCREASED, m_itemsRecycledCount);
        }

        private void OnEnergyProduced(int energyProduced)
        {
            // Adds the amount carried by the event, so producing 10 on top of 25 dispatches 35.
            m_energyProducedCount += energyProduced;
            EventBus.Dispatch(TelemetryEvents.ON_ENERGY_PRODUCED_INCREASED, m_energyProducedCount);
        }

        private void OnResearchCompleted(ResearchConfig researchConfig)
        {
            // Adds one for each completed research; the config itself is not read.
            m_researchesCompletedCount++;
            EventBus.Dispatch(TelemetryEvents.ON_RESEARCHES_COMPLETED_INCREASED, m_researchesCompletedCount);
        }

        private void OnBuildingContructed(BuildingConstructData buildingConstructData)
        {
            // Default-built buildings count as constructed and Derelict ones as repaired. Any
            // other init source changes neither counter and dispatches nothing.
            if (buildingConstructData.InitSource == BuildingInitSource.Default)
            {
                m_buildingConstructedCount++;
                EventBus.Dispatch(TelemetryEvents.ON_BUILDINGS_CONSTRUCTED_INCREASED, m_buildingConstructedCount);
            }
            else if (buildingConstructData.InitSource == BuildingInitSource.Derelict)
            {
                m_buildingRepairedCount++;
                EventBus.Dispatch(TelemetryEvents.ON_BUILDINGS_REPAIRED_INCREASED, m_buildingRepairedCount);
            }
        }

        public object Serialize()
        {
            // Returns the live instance, so later events keep changing the object that was
            // returned.
            return this;
        }

        public void Clear()
        {
            m_scrapsSalvagedCount = 0;
            m_itemsRecycledCount = 0;
            m_energyProducedCount = 0;
            m_itemCraftedCount = 0;
            m_dishesCookedCount = 0;
            m_researchesCompletedCount = 0;
            m_buildingConstructedCount = 0;
            m_buildingRepairedCount = 0;
        }
    }
}
