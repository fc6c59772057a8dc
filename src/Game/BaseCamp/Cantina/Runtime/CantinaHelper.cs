/*
 * Finds which entity provides a given activity on an entity's activity buffer, and supplies
 * comparers that sort in descending order: item quantities by cost or happiness, production
 * configs by the rarity of their first result item, and entities by level.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Game.Character.Scripts.Level;
using System.Collections.Generic;
using Unity.Entities;
using ECS = Oblelin.Engine.GeneralECS.Common.ECS;

namespace Game.BaseCamp.Cantina.Runtime
{
    public static class CantinaHelper
    {

        /// <summary>
        /// The component check runs first, so the buffer is only fetched from entities that have
        /// ActivityComponent; otherwise the result is false and aura is Entity.Null.
        /// </summary>
        public static bool TryGetActivityAura(Entity entity, Activity activityType, out Entity aura)
        {
            // The out parameter must be assigned here because the short-circuited expression below
            // may never reach the private overload.
            aura = Entity.Null;

            return ECS.EntityManager.HasComponent<ActivityComponent>(entity)
                && TryGetActivityAura(ECS.GetDynamicBuffer<ActivityComponent>(entity), activityType, out aura);
        }

        private static bool TryGetActivityAura(DynamicBuffer<ActivityComponent> activities, Activity activityType, out Entity aura)
        {
            aura = Entity.Null;
            // A linear scan where the first matching entry wins, so any later entries with the
            // same activity type are ignored.
            for (int i = 0; i < activities.Length; i++)
            {
                var activity = activities[i];
                if (activity.ActivityType == activityType)
                {
                    aura = activity.ActivityProvider;
                    return true;
                }
            }
            return false;
        }

        public struct ReverseItemCostComparer : IComparer<ItemQuantity>
        {
            public int Compare(ItemQuantity x, ItemQuantity y)
            {
                // Comparing y to x reverses the order: with costs 5 and 10, the 10 sorts first.
                return y.Config.Cost.CompareTo(x.Config.Cost);
            }
        }
        public struct ReverseItemHappinessComparer : IComparer<ItemQuantity>
        {
            public int Compare(ItemQuantity x, ItemQuantity y)
            {
                return y.Config.Happiness.CompareTo(x.Config.Happiness);
            }
        }
        public struct ReverseRarityComparer : IComparer<ProductionConfig>
        {
            public int Compare(ProductionConfig x, ProductionConfig y)
            {
                return y.FirstResultItem.Rarity.CompareTo(x.FirstResultItem.Rarity);
            }
        }
        public struct ReverseLevelComparer : IComparer<Entity>
        {
            public int Compare(Entity a, Entity b)
            {
                // Each comparison reads BaseLevelData for both entities through ECS, so sorting n
                // entities performs these lookups on every comparison.
                var aLevel = ECS.GetObject<BaseLevelData>(a).Level;
                var bLevel = ECS.GetObject<BaseLevelData>(b).Level;
                return bLevel.CompareTo(aLevel);
            }
        }
    }
}
