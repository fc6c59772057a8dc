/*
 * Computes a building's quality score from ECS data. The main path adds a default value, the
 * furniture quality of the building's children and the bonuses of employees in job slots, then
 * scales that sum by a multiplier drawn from aura quality providers. The overload that takes a
 * slot index copies the building's job-slot buffer into a temporary list and puts a given employee
 * in one slot. It then scores that assumed state, so the change-for-employee methods can compare
 * two occupants without touching the real buffer. Tuning values come from singleton config assets.
 */
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using System.Linq;
using Oblelin.Game.Building;
using Oblelin.Game.Character;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using System;

namespace Oblelin.Game.BaseCamp
{
    public static class BuildingQualityUtils
    {
        /// <summary>
        /// Matches entities that have both QualityComponent and BuildingComponent, read-only. The
        /// query is built by a factory delegate passed to the wrapper.
        /// </summary>
        private static EntityQueryWrapper m_totalQualityQuery { get; } = new EntityQueryWrapper(() =>
        {
            EntityQueryDesc queryDesc = new EntityQueryDesc
            {
                All = new ComponentType[]
                {
                    ComponentType.ReadOnly<QualityComponent>(),
                    ComponentType.ReadOnly<BuildingComponent>()
                },
            };

            return ECS.GetEntityQuery(queryDesc);
        });

        /// <summary>
        /// Sums FurnitureQualityComponent.Value over the children that have one, so an empty buffer
        /// gives 0. Example: children with values 2, 5 and no component give 7.
        /// </summary>
        public static int CalculateFurnitureQuality(in DynamicBuffer<ChildEntityGroup> children)
        {
            int sum = 0;
            for (int i = 0; i < children.Length; i++)
            {
                Entity child = children[i].Value;
                if (ECS.EntityManager.HasComponent<FurnitureQualityComponent>(child))
                {
                    FurnitureQualityComponent qualityComponent = ECS.EntityManager.GetComponentData<FurnitureQualityComponent>(child);
                    sum += qualityComponent.Value;
                }
            }

            return sum;
        }

        /// <summary>
        /// The TempJob array is disposed by the using declaration after the LINQ sum. With no
        /// matching buildings the sum is 0.
        /// </summary>
        public static int GetTotalBuildingQuality()
        {
            using NativeArray<QualityComponent> totalQuality = m_totalQualityQuery.Query.ToComponentDataArray<QualityComponent>(Allocator.TempJob);

            return totalQuality.Sum(x => x.Value);
        }

        /// <summary>
        /// Adds up the building's quality provider values and clamps the total at -1, which keeps
        /// the (1 + bonus) factor in GetQualityMultiplier from going negative. A building without
        /// the buffer gets 0. Example: providers of -0.8 and -0.5 sum to -1.3, which clamps to -1
        /// and zeroes the multiplier.
        /// </summary>
        public static float GetAuraQualityBonus(in Entity buildingEntity)
        {
            float sum = 0;

            if (ECS.HasDynamicBuffer<QualityProviderBufferElement>(buildingEntity))
            {
                var buffer = ECS.GetDynamicBuffer<QualityProviderBufferElement>(buildingEntity);

                for (int i = 0; i < buffer.Length; i++)
                {
                    sum += buffer[i].Value;
                }
            }

            sum = Mathf.Max(-1, sum);

            return sum;
        }

        /// <summary>
        /// For each preferred attribute entry, adds the employee's value for that attribute times
        /// the configured AttributeBonus, so a duplicate entry counts twice. Example: attributes 4
        /// and 6 with AttributeBonus 0.5 give 5. The employee must carry
        /// CharacterAttributesComponent and CombatStatsComponent.
        /// </summary>
        public static float GetEmployeeAttributeBonus(JobSlotConfig jobSlotConfig, Entity employeeEntity)
        {
            float attributeBonus = 0f;

            var attributes = ECS.Get<CharacterAttributesComponent>(employeeEntity);
            var combatStats = ECS.GetObject<CombatStatsComponent>(employeeEntity);
            CharacterAttributesDataProvider attributesData = new(attributes, combatStats);

            foreach (var attributePair in jobSlotConfig.PreferredAttrubites)
            {
                attributeBonus += attributesData.Get(attributePair.Attribute) * SingletonScriptableObject<BuildingQualityConfig>.Instance.AttributeBonus;
            }

            return attributeBonus;
        }

        /// <summary>
        /// The result is (default + employee bonuses + furniture) times the multiplier. Example:
        /// default 10, employees 3 and furniture 7 give 20, and an aura bonus of 0.5 makes that 30.
        /// </summary>
        public static float CalculateBuildingQuality(Entity buildingEntity, BuildingConfig buildingConfig, INativeList<JobSlotData> jobSlots)
        {
            // The building must have a ChildEntityGroup buffer, because it is read without a
            // check.
            DynamicBuffer<Engine.GeneralECS.Common.ChildEntityGroup> children = ECS.GetDynamicBuffer<ChildEntityGroup>(buildingEntity);
            int furnitureQuality = CalculateFurnitureQuality(children);

            float employeeBonuses = GetEmployeeBonuses(jobSlots, buildingConfig);

            // Buildings without DefaultQualityComponent start from 0.
            int defaultQuality = 0;
            if (ECS.Has<DefaultQualityComponent>(buildingEntity))
            {
                defaultQuality = ECS.Get<DefaultQualityComponent>(buildingEntity).Value;
            }

            var totalQuality = defaultQuality + employeeBonuses + furnitureQuality;

            totalQuality = totalQuality * GetQualityMultiplier(buildingEntity);

            return totalQuality;
        }

        /// <summary>
        /// The aura factor is (1 + clamped aura bonus), so an aura sum of -1 or less brings the
        /// building's whole quality to zero.
        /// </summary>
        public static float GetQualityMultiplier(Entity buildingEntity)
        {
            int bonusFurnitureQuality = 0;
            float SOs = 0;

            float auraQualityBonus = GetAuraQualityBonus(buildingEntity);

            return (1 + auraQualityBonus) * (1 + bonusFurnitureQuality + SOs);
        }
        /// <summary>
        /// Slots whose companion entity does not exist add nothing. SlotIndex selects the matching
        /// JobSlotConfig, so it must be a valid index into buildingConfig.JobSlots.
        /// </summary>
        public static float GetEmployeeBonuses(INativeList<JobSlotData> jobSlots, BuildingConfig buildingConfig)
        {
            float employeeBonuses = 0;
            for (int i = 0; i < jobSlots.Length; i++)
            {
                if (ECS.Exists(jobSlots[i].CompanionEntity))
                {
                    var slotIndex = jobSlots[i].SlotIndex;
                    var jobSlotConfig = buildingConfig.JobSlots[slotIndex];
                    var employeeEntity = jobSlots[i].CompanionEntity;
                    employeeBonuses += CalculateEmployeeJobBonus(jobSlotConfig, employeeEntity);
                }
            }

            return employeeBonuses;
        }

        static float GetHappinessModifier(Entity employeeEntity)
        {
            int happiness = ECS.Get<HappinessComponent>(employeeEntity).Value;
            VisitorRarityType rarity = ECS.Get<VisitorRarityComponent>(employeeEntity).Value;

            var happinessStat1Value = SingletonScriptableObject<HappinessConfig>.Instance.HappinessModifierValue1;
            var happinessStat2Value = SingletonScriptableObject<HappinessConfig>.Instance.HappinessModifierValue2;
            var maxHappiness = SingletonScriptableObject<HappinessConfig>.Instance.GetMaxHappiness(rarity);

            return 1 + happinessStat1Value * Mathf.Floor((float)happiness / maxHappiness / happinessStat2Value);
        }
        
        /// <summary>
        /// Adds the attribute bonus to HappinessConfig.ProficiencyBonus for each of the employee's
        /// proficiencies found in the slot's preferred list. Example: an attribute bonus of 5 and
        /// two matching proficiencies at 2 each give 9.
        /// </summary>
        static float CalculateEmployeeJobBonus(JobSlotConfig jobSlotConfig, Entity employeeEntity)
        {
            var attributeBonus = GetEmployeeAttributeBonus(jobSlotConfig, employeeEntity);

            var proficiencies = ECS.GetDynamicBuffer<VisitorProficiencyElementData>(employeeEntity);
            float proficiencyBonus = 0;

            for (int i = 0; i < proficiencies.Length; i++)
            {
                ProficiencyType proficiency = proficiencies[i].Value;
                if (jobSlotConfig.PreferredProficiencies.IndexOf(proficiency) != -1)
                {
                    proficiencyBonus += SingletonScriptableObject<HappinessConfig>.Instance.ProficiencyBonus;
                }
            }

            float moodModifier = 0;
            return (attributeBonus + proficiencyBonus) * (1 + moodModifier);
        }

        /// <summary>
        /// Scores the building as if the employee held jobSlotIndex, and works on a copy so the
        /// building's own buffer is left unchanged. An index out of range logs an error and returns
        /// 0.
        /// </summary>
        public static unsafe float CalculateBuildingQuality(Entity building, Entity employee, int jobSlotIndex)
        {
            var dynBuffer = ECS.GetDynamicBuffer<JobSlotData>(building);

            if (jobSlotIndex >= dynBuffer.Length || jobSlotIndex < 0)
            {
                Debug.LogError($"Invalid job slot index {jobSlotIndex} out of {dynBuffer.Length}");
                return 0;
            }

            // copy job slot buffer to list
            NativeList<JobSlotData> tmpJobSlots = new(dynBuffer.Length, Allocator.TempJob);
            // Copies the buffer's raw memory into the list. The list's capacity was sized to the
            // buffer length, so an append that does not resize fits.
            tmpJobSlots.AddRangeNoResize(dynBuffer.GetUnsafePtr(), dynBuffer.Length);

            // JobSlotData is an unmanaged struct, so the indexer returns a copy, and the changed
            // slot must be written back.
            var jobSlot = tmpJobSlots[jobSlotIndex];
            jobSlot.CompanionEntity = employee;
            tmpJobSlots[jobSlotIndex] = jobSlot;

            var buildingConfig = ECS.GetConfig<BuildingConfig>(building);
            var quality = CalculateBuildingQuality(building, buildingConfig, tmpJobSlots);

            // The TempJob allocation must be released here, after the calculation has read the
            // list.
            tmpJobSlots.Dispose();

            return quality;
        }

        /// <summary>
        /// Gives the quality with employee minus the quality with currentEmployee in the same slot.
        /// Every other slot keeps its occupant from the real buffer. A positive result means the
        /// swap raises quality.
        /// </summary>
        public static float CalculateBuildingQualityChangeForEmployee(
            Entity building,
            Entity currentEmployee,
            Entity employee,
            int jobSlotIndex)
        {
            float before = CalculateBuildingQuality(building, currentEmployee, jobSlotIndex);
            float after = CalculateBuildingQuality(building, employee, jobSlotIndex);

            float diff = after - before;

            return diff;
        }

        /// <summary>
        /// Measures the employee against the slot holding Entity.Null.
        /// </summary>
        public static float CalculateEmployeeProvidedQuality(Entity building, Entity employee, int jobSlotIndex)
        {
            return CalculateBuildingQualityChangeForEmployee(building, Entity.Null, employee, jobSlotIndex);
        }
    }
}
