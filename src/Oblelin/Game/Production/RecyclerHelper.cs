/*
 * Answers recycling questions about production recipes loaded from the object database: which
 * recipe lets an item be disassembled, salvaged or turned into energy, and how many runs a storage
 * can feed. Recipes are read and filtered into static sets once, when the class is first used, and
 * every lookup is a linear scan over those sets. Disassembly recipes are matched on their result
 * items, since the finished product is what goes in. Salvage and energy recipes are matched on
 * their required items.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;

namespace Oblelin.Game.Production
{
    public static class RecyclerHelper
    {
        /// <summary>
        /// Every production recipe, unfiltered; used by the input and output lookups near the end.
        /// </summary>
        private static readonly IReadOnlyCollection<ProductionConfig> s_productionConfigs =
            Engine.SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsCached<ProductionConfig>();

        /// <summary>
        /// Filtered with the same accessors that CanRecycle tests, so each set holds the recipes of
        /// one recycling kind and a recipe may sit in several sets.
        /// </summary>
        private static readonly HashSet<ProductionConfig> s_DisassembleProductionConfigs =
            new HashSet<ProductionConfig>(
                Engine.SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsCached<ProductionConfig>(
                    predicate => predicate.CanBeDisassembled));

        private static readonly HashSet<ProductionConfig> s_EnergyRecycleConfigs =
            new HashSet<ProductionConfig>(
                Engine.SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsCached<ProductionConfig>(
                    predicate => predicate.HasComponentData<Recycling.EnergyOutputComponent>()));

        private static readonly HashSet<ProductionConfig> s_SalvageProductionConfigs =
            new HashSet<ProductionConfig>(
                Engine.SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsCached<ProductionConfig>(
                    predicate => predicate.CanBeSalvaged));

        /// <summary>
        /// True when a recipe supports at least one of the three recycling kinds that the cached
        /// sets are built from.
        /// </summary>
        public static bool CanRecycle(ProductionConfig productionConfig)
        {
            return productionConfig.CanBeDisassembled ||
                   productionConfig.CanBeSalvaged ||
                   productionConfig.HasComponentData<Recycling.EnergyOutputComponent>();
        }

        /// <summary>
        /// Checks only the first matching kind, in the order disassembly, salvage, energy, and
        /// returns false if the stack is smaller than one run needs.
        /// </summary>
        public static bool CanItemBeRecycled(ItemQuantity itemQuantity)
        {
            if (TryGetDisassembledConfig(itemQuantity.ItemID, out var disassembledConfig))
            {
                // For example, a recipe producing 2 of the item accepts a stack of 2 or more, so a
                // stack of 1 returns false.
                return itemQuantity.Quantity >= disassembledConfig.FirstResultItem.Quantity;
            }

            // The energy lookup writes into the same variable, so whichever lookup matched
            // supplies the per-run quantity.
            if (TryGetSalvageConfig(itemQuantity.ItemID, out var salvageConfig) ||
                TryGetEnergyRecycleConfig(itemQuantity.ItemID, out salvageConfig))
            {
                return itemQuantity.Quantity >= salvageConfig.RequiredItems[0].Quantity;
            }

            return false;
        }

        /// <summary>
        /// Number of whole recycle runs the storage can feed: the stored amount of the input item
        /// divided by the per-run quantity.
        /// </summary>
        public static int GetMaxAvailableRecycleAmount(IStorage inputSource, ProductionConfig productionConfig)
        {
            var maxAvailableAmount = int.MaxValue;
            var recycleItemQuantity = ItemQuantity.Empty;
            // For disassembly the recipe's first product is the item consumed; for salvage and
            // energy it is the first required item.
            if (productionConfig.CanBeDisassembled)
                recycleItemQuantity = productionConfig.FirstResultItem;
            else if (CanRecycle(productionConfig))
                recycleItemQuantity = productionConfig.RequiredItems[0];

            // Integer division floors: 7 stored with 3 per run gives 2.
            var availableRecycleCount = inputSource.GetQuantity(recycleItemQuantity.ItemID.IfItemConfigIdMatch()) /
                                        recycleItemQuantity.Quantity;
            if (availableRecycleCount < maxAvailableAmount)
                maxAvailableAmount = availableRecycleCount;

            return maxAvailableAmount;
        }

        public static bool CanItemBeRecycled(ConfigId inputItemId)
        {
            return CanItemBeDisassembled(inputItemId) ||
                   CanItemProduceEnergy(inputItemId) ||
                   CanItemBeSalvaged(inputItemId);
        }

        public static bool CanItemBeDisassembled(ConfigId inputItemId)
        {
            return TryGetDisassembledConfig(inputItemId, out _);
        }

        public static bool CanItemProduceEnergy(ConfigId inputItemId)
        {
            return TryGetEnergyRecycleConfig(inputItemId, out _);
        }

        public static bool CanItemBeSalvaged(ConfigId inputItemId)
        {
            return TryGetSalvageConfig(inputItemId, out _);
        }

        /// <summary>
        /// Returns the first disassembly recipe, in set order, that lists the item among its
        /// results.
        /// </summary>
        public static bool TryGetDisassembledConfig(ConfigId inputItemId, out ProductionConfig result)
        {
            foreach (var productionConfig in s_DisassembleProductionConfigs)
            {
                foreach (var resultItem in productionConfig.ResultItems)
                {
                    if (resultItem.ItemID == inputItemId)
                    {
                        result = productionConfig;
                        return true;
                    }
                }
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Same scan as the salvage lookup, but over energy-output recipes, matching required
        /// items.
        /// </summary>
        public static bool TryGetEnergyRecycleConfig(ConfigId inputItemId, out ProductionConfig result)
        {
            foreach (var productionConfig in s_EnergyRecycleConfigs)
            {
                foreach (var resultItem in productionConfig.RequiredItems)
                {
                    if (resultItem.ItemID == inputItemId)
                    {
                        result = productionConfig;
                        return true;
                    }
                }
            }

            result = null;
            return false;
        }

        public static bool TryGetSalvageConfig(ConfigId inputItemId, out ProductionConfig result)
        {
            foreach (var productionConfig in s_SalvageProductionConfigs)
            {
                foreach (var resultItem in productionConfig.RequiredItems)
                {
                    if (resultItem.ItemID == inputItemId)
                    {
                        result = productionConfig;
                        return true;
                    }
                }
            }

            result = null;
            return false;
        }

        /// <summary>
        /// First recipe in the full collection that consumes the item, or null when none does.
        /// </summary>
        public static ProductionConfig GetProductionWithInput(ConfigId itemConfig)
        {
            foreach (var productionConfig in s_productionConfigs)
            foreach (var requiredItem in productionConfig.RequiredItems)
                if (requiredItem.ItemID == itemConfig)
                    return productionConfig;
            return null;
        }

        /// <summary>
        /// Mirror of the input lookup, matching produced items instead.
        /// </summary>
        public static ProductionConfig GetProductionWithOutput(ConfigId itemConfig)
        {
            foreach (var productionConfig in s_productionConfigs)
            foreach (var requiredItem in productionConfig.ResultItems)
                if (requiredItem.ItemID == itemConfig)
                    return productionConfig;
            return null;
        }

        /// <summary>
        /// Disassembly gives back the recipe's required items, not its products.
        /// </summary>
        public static IEnumerable<ItemQuantity> GetDisassembleOutput(ProductionConfig productionConfig)
        {
            return productionConfig.RequiredItems;
        }
    }
}
