/*
 * Turns non-combat mastery stats into gameplay effects and passes earned mastery points on to
 * building staff. Bonus values come from CombatStatsComponent fields chosen by mastery type. The
 * player's bonus plus the summed bonus of companions in a building's job slots drives the
 * extra-item rolls and service prices. DispatchMasteryPointsToBuildings splits points evenly
 * across the queried buildings and hands each share to DispatchMasteryPointsToStaff, which scales
 * it by each companion's happiness and broadcasts it as an event.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Game.Character.Scripts.Mastery
{
    public static class NonCombatMasteryHelper
    {
        public const float DEFAULT_PRODUCTION_MODIFIER = 0;

        /// <summary>
        /// Maps each of the five types to its stat field; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static float GetMasteryStat(CombatStatsComponent stats, NonCombatMasteryType masteryType)
        {
            return masteryType switch
            {
                NonCombatMasteryType.Production => stats.ProductionMasteryBonus,
                NonCombatMasteryType.Research => stats.ResearchMasteryBonus,
                NonCombatMasteryType.Extraction => stats.ExtractionMasteryBonus,
                NonCombatMasteryType.Service => stats.ServiceMasteryBonus,
                NonCombatMasteryType.Gathering => stats.GatheringMasteryBonus,
                _ => throw new ArgumentOutOfRangeException(nameof(masteryType), masteryType, null)
            };
        }

        /// <summary>
        /// Only Extraction and Gathering can succeed, because other types use 0 and Random.value
        /// lies in [0, 1]. A bonus of 0.25 succeeds when the roll is below 0.25.
        /// </summary>
        public static bool RollHarvestingExtraItemChance(Entity player, NonCombatMasteryType masteryType)
        {
            var combatStats = player.GetObject<CombatStatsComponent>();

            var roll = UnityEngine.Random.value;
            var statValue = masteryType switch
            {
                NonCombatMasteryType.Extraction => combatStats.ExtractionMasteryBonus,
                NonCombatMasteryType.Gathering => combatStats.GatheringMasteryBonus,
                _ => 0
            };

            return statValue > roll;
        }

        /// <summary>
        /// Succeeds when the player's bonus plus the staff bonuses exceeds a roll in [0, 1]; a sum
        /// above 1 always succeeds.
        /// </summary>
        public static bool RollProductionExtraItemChance(Entity player, Entity building,
            NonCombatMasteryType masteryType)
        {
            var combatStats = player.GetObject<CombatStatsComponent>();
            var roll = UnityEngine.Random.value;
            return GetMasteryStat(combatStats, masteryType) + GetAssignedStaffMasteryBonus(building, masteryType) >
                   roll;
        }

        /// <summary>
        /// Returns 0 for buildings without job slots; a slot whose companion entity does not exist
        /// adds nothing.
        /// </summary>
        public static float GetAssignedStaffMasteryBonus(Entity building, NonCombatMasteryType masteryType)
        {
            if (!building.HasDynamicBuffer<JobSlotData>())
            {
                return 0;
            }

            // The using declaration disposes the temporary native array when the method returns.
            using var jobSlots = building.GetDynamicBuffer<JobSlotData>().ToNativeArray(Allocator.TempJob);
            var total = 0f;

            for (var i = 0; i < jobSlots.Length; i++)
            {
                var companionEntity = jobSlots[i].CompanionEntity;

                if (companionEntity.Exists())
                {
                    var combatStats = companionEntity.GetObject<CombatStatsComponent>();
                    total += GetMasteryStat(combatStats, masteryType);
                }
            }

            return total;
        }

        public static void DispatchMasteryPointsToStaff(Entity building, NonCombatMasteryType masteryType,
            int masteryPoints)
        {
            if (!building.HasDynamicBuffer<JobSlotData>())
            {
                return;
            }

            using var jobSlots = building.GetDynamicBuffer<JobSlotData>().ToNativeArray(Allocator.TempJob);

            for (var i = 0; i < jobSlots.Length; i++)
            {
                var companionEntity = jobSlots[i].CompanionEntity;

                if (companionEntity.Exists())
                {
                    // 10 points at modifier 1.3 give 13; an unhappy companion gets modifier 0 and
                    // is still sent 0.
                    float companionMasteryPoints =
                        Mathf.RoundToInt(GetHappinessModifier(companionEntity) * masteryPoints);
                    EventBus.Broadcast(MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED,
                        (companionEntity, masteryType, companionMasteryPoints), companionEntity);
                }
            }
        }

        /// <summary>
        /// Uses integer division: 10 points over 3 buildings give each building 3 and drop the
        /// remainder, while 2 points over 3 buildings give 0 and nothing is sent.
        /// </summary>
        public static void DispatchMasteryPointsToBuildings(EntityQuery buildingQuery,
            NonCombatMasteryType masteryType, int masteryPoints)
        {
            var count = buildingQuery.CalculateEntityCount();

            // Returning here also keeps the division below from dividing by zero.
            if (count <= 0)
            {
                return;
            }

            var dividedMasteryPoints = masteryPoints / count;

            if (dividedMasteryPoints <= 0)
            {
                return;
            }

            using var researchEntities = buildingQuery.ToEntityArray(Allocator.TempJob);

            for (var i = 0; i < researchEntities.Length; i++)
            {
                DispatchMasteryPointsToStaff(researchEntities[i], masteryType, dividedMasteryPoints);
            }
        }

        /// <summary>
        /// Returns 0 below the threshold, otherwise 1 plus the rate times the excess, so the value
        /// jumps from 0 to 1 at the threshold; happiness 80 of max 100, threshold 0.5 and rate 1
        /// give 1.3.
        /// </summary>
        private static float GetHappinessModifier(Entity employeeEntity)
        {
            var happiness = employeeEntity.Get<HappinessComponent>().Value;
            var rarity = employeeEntity.Get<VisitorRarityComponent>().Value;
            var config = SingletonScriptableObject<HappinessConfig>.Instance;
            var max = config.GetMaxHappiness(rarity);
            var thresholdMasteryBonus = config.GetMasteryBonusFromHappinessValueThreshold(rarity);
            var masteryBonusFromHappiness = config.GetMasteryBonusFromHappiness(rarity);
            var positionalMasteryBonus = happiness / (float) max;
            if (positionalMasteryBonus < thresholdMasteryBonus)
            {
                return 0f;
            }

            return 1 + masteryBonusFromHappiness * (positionalMasteryBonus - thresholdMasteryBonus);
        }

        /// <summary>
        /// Returns, without rolling, the same sum that RollProductionExtraItemChance compares
        /// against its roll.
        /// </summary>
        public static float GetMasteryModifier(Entity player, Entity building, NonCombatMasteryType masteryType)
        {
            var combatStats = player.GetObject<CombatStatsComponent>();
            var playerBonusToProduction = GetMasteryStat(combatStats, masteryType);
            var bonusFromStaffToProduction = GetAssignedStaffMasteryBonus(building, masteryType);
            return playerBonusToProduction + bonusFromStaffToProduction;
        }

        /// <summary>
        /// Raises the price by the modifier as a fraction: price 100 with modifier 0.2 gives 120,
        /// and the float result is not rounded.
        /// </summary>
        public static float ModifyServicePrice(Entity player, Entity building, int price)
        {
            var masteryModifier = GetMasteryModifier(player, building, NonCombatMasteryType.Service);
            return price + price * masteryModifier;
        }
    }
}
