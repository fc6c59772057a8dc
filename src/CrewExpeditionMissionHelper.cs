using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Character;
using Oblelin.Game.CommonECS;
using Oblelin.Game.Equipment;
using Oblelin.Game.Item;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using CrewExpeditionGlobalConfig = Game.Combat.Scripts.Equipment.CrewExpeditionGlobalConfig;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using Game.CrewExpedition;
using Game.General.Scripts.RandomUtils;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

/// <summary>
/// Crew expedition rules: which missions are offered, how a crew's chance of success and gear
/// score are worked out, and starting, cancelling and collecting missions through
/// CrewExpeditionSystem.
/// </summary>
public static class CrewExpeditionMissionHelper
{
    static CrewExpeditionSystem System => ECS.GetExistingSystem<CrewExpeditionSystem>();

    #region Missions

    /// <summary>
    /// Today's offered missions that no crew has set out on.
    /// </summary>
    public static IReadOnlyList<CrewExpeditionConfig> GetRemainingMissions()
    {
        var result = new List<CrewExpeditionConfig>();
        foreach (var config in System.DailyMissions)
        {
            if (!HasMissionEntity(config))
            {
                result.Add(config);
            }
        }

        return result;
    }

    /// <summary>
    /// Keeps the previous offer and adds up to DailyGenerateMissionCount missions, never more than
    /// MaxDailyMissionCount in all. New ones are drawn by weight from the missions the player's
    /// level allows that are neither offered nor under way; below the minimum level nothing is
    /// added.
    /// </summary>
    public static IReadOnlyList<CrewExpeditionConfig> GenerateDailyExpeditionMission(
        IReadOnlyList<CrewExpeditionConfig> previousMissions)
    {
        var globalConfig = SingletonScriptableObject<CrewExpeditionGlobalConfig>.Instance;
        var result = new List<CrewExpeditionConfig>(previousMissions);
        var playerLevel = GetEmployeeLevel(Singleton<GameData>.Instance.PlayerEntity);
        if (playerLevel < globalConfig.MinimumMissionRequiredLevel)
        {
            return result;
        }

        var candidates = new Dictionary<CrewExpeditionConfig, float>();
        foreach (var config in SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsCached<CrewExpeditionConfig>())
        {
            var mission = config.Mission;
            if (mission.Weight > 0 && mission.RequiredPlayerLevel <= playerLevel && !result.Contains(config)
                && !HasMissionEntity(config))
            {
                candidates.Add(config, mission.Weight);
            }
        }

        for (var i = 0; i < globalConfig.DailyGenerateMissionCount && result.Count < globalConfig.MaxDailyMissionCount
            && candidates.Count > 0; i++)
        {
            var picked = RandomUtils<CrewExpeditionConfig>.SelectFromWeight(candidates);
            if (picked == null)
            {
                break;
            }

            result.Add(picked);
            candidates.Remove(picked);
        }

        return result;
    }

    public static IReadOnlyList<CrewExpeditionMissionDataPack> GetAvailableMissions()
    {
        var result = new List<CrewExpeditionMissionDataPack>();
        foreach (var config in System.DailyMissions)
        {
            if (HasMissionEntity(config))
            {
                continue;
            }

            result.Add(new CrewExpeditionMissionDataPack
            {
                ExpeditionEntity = Entity.Null,
                MissionBaseData = config.Mission,
                CurrentState = ExpeditionMisstionState.Available,
                CrewMemberList = new List<CrewExpeditionMember>(),
                DaysLeft = (int)config.Mission.Duration,
                ExpeditionConfig = config,
                RequiredArchetypeResult = GetRequirementResults(config.Mission, null),
                ActualReward = new List<ItemQuantity>(0),
            });
        }

        return result;
    }

    public static IReadOnlyList<CrewExpeditionMissionDataPack> GetOnGoingMissions()
    {
        return GetMissions(ComponentType.ReadOnly<CrewExpeditionOnGoingComponent>());
    }

    public static IReadOnlyList<CrewExpeditionMissionDataPack> GetFinishedMissions()
    {
        return GetMissions(ComponentType.ReadOnly<CrewExpeditionFinishedComponent>());
    }

    /// <summary>
    /// Sends the pack's crew out on an offered mission. Refused when the mission is not offered,
    /// the crew is empty or larger than the required slots, or a member is gone or already away.
    /// </summary>
    public static bool TryStartExpedition(CrewExpeditionMissionDataPack data)
    {
        var members = data.CrewMemberList;
        var requirements = data.MissionBaseData.RequiredCharacterArchetype;
        if (data.CurrentState != ExpeditionMisstionState.Available || data.ExpeditionConfig == null
            || members == null || members.Count == 0 || requirements == null || members.Count > requirements.Count)
        {
            return false;
        }

        var employees = new List<Entity>(members.Count);
        foreach (var member in members)
        {
            if (!member.HasMember || ECS.Has<CrewExpeditionMissionOnDutyComponent>(member.MemberEntity))
            {
                return false;
            }

            employees.Add(member.MemberEntity);
        }

        var missionEntity = data.ExpeditionConfig.CreateEntity();
        System.StartCrewExpeditionMission(missionEntity, employees);
        EventBus.Dispatch(CrewExpeditionEvents.EXPEDITION_STARTED);
        return true;
    }

    /// <summary>
    /// Calls a mission under way back: its crew is free again and nothing is paid.
    /// </summary>
    public static void CancelExpedition(CrewExpeditionMissionDataPack data)
    {
        var missionEntity = data.ExpeditionEntity;
        if (missionEntity.Exists() && ECS.Has<CrewExpeditionOnGoingComponent>(missionEntity))
        {
            System.CancelCrewExpeditionMission(missionEntity);
        }
    }

    /// <summary>
    /// Closes a finished mission. A success gives its crew the mission's mastery points and pays
    /// its rewards; a failure only frees the crew.
    /// </summary>
    public static void CollectMission(CrewExpeditionMissionDataPack data)
    {
        var missionEntity = data.ExpeditionEntity;
        if (!missionEntity.Exists() || !ECS.Has<CrewExpeditionFinishedComponent>(missionEntity))
        {
            return;
        }

        if (!ECS.Get<CrewExpeditionFinishedComponent>(missionEntity).IsSuccess)
        {
            System.CancelCrewExpeditionMission(missionEntity);
            return;
        }

        var mission = data.MissionBaseData;
        foreach (var member in data.CrewMemberList)
        {
            var employee = member.MemberEntity;
            if (!employee.Exists())
            {
                continue;
            }

            EventBus.Broadcast(MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED,
                (employee, mission.NonCombatMasteryType, mission.BaseMasteryPoints), employee);
            var weaponType = GetEmployeeCombatMasteryType(member);
            if (weaponType != WeaponType.NONE)
            {
                EventBus.Broadcast(MasteryEvents.COMBAT_TIME_WEAPON_MASTERY_RECEIVED,
                    (employee, weaponType, mission.WeaponMasteryPoints), employee);
            }
        }

        System.CollectCrewExpeditionMission(missionEntity);
        EventBus.Dispatch(CrewExpeditionEvents.EXPEDITION_REWARDS_COLLECTED);
    }

    static bool HasMissionEntity(CrewExpeditionConfig config)
    {
        var missions = ECS.GetEntitiesByConfig(config, Allocator.Temp);
        var result = missions.Length > 0;
        missions.Dispose();
        return result;
    }

    static List<CrewExpeditionMissionDataPack> GetMissions(ComponentType stateType)
    {
        var result = new List<CrewExpeditionMissionDataPack>();
        var query = ECS.EntityManager.CreateEntityQuery(ComponentType.ReadOnly<CrewExpeditionTagComponent>(), stateType);
        var missions = query.ToEntityArray(Allocator.Temp);
        foreach (var mission in missions)
        {
            result.Add(CreateDataPack(mission));
        }

        missions.Dispose();
        return result;
    }

    static CrewExpeditionMissionDataPack CreateDataPack(Entity missionEntity)
    {
        var config = ECS.GetConfig<CrewExpeditionConfig>(missionEntity);
        var members = new List<CrewExpeditionMember>();
        var employees = ECS.GetDynamicBuffer<CrewExpeditionEmployeeBufferElement>(missionEntity);
        for (var i = 0; i < employees.Length; i++)
        {
            if (employees[i].Employee.Exists())
            {
                members.Add(CreateMember(employees[i].Employee));
            }
        }

        var rewards = new List<ItemQuantity>();
        var rewardBuffer = ECS.GetDynamicBuffer<ResourceOutput>(missionEntity);
        for (var i = 0; i < rewardBuffer.Length; i++)
        {
            rewards.Add(new ItemQuantity(rewardBuffer[i].Value, rewardBuffer[i].Amount, rewardBuffer[i].Level));
        }

        var requirements = new List<RequiredCharacterArchetypeData>();
        var requiredArchetypes = config.Mission.RequiredCharacterArchetype;
        for (var i = 0; i < requiredArchetypes.Count; i++)
        {
            requirements.Add(new RequiredCharacterArchetypeData
            {
                RequiredArchetypeData = requiredArchetypes[i],
                RequireMeet = members.Exists(member => member.MeetRequirementSlotIndex == i),
            });
        }

        var dataPack = new CrewExpeditionMissionDataPack
        {
            ExpeditionEntity = missionEntity,
            MissionBaseData = config.Mission,
            CrewMemberList = members,
            ExpeditionConfig = config,
            RequiredArchetypeResult = requirements,
            ActualReward = rewards,
        };

        if (ECS.Has<CrewExpeditionOnGoingComponent>(missionEntity))
        {
            var onGoing = ECS.Get<CrewExpeditionOnGoingComponent>(missionEntity);
            dataPack.CurrentState = ExpeditionMisstionState.OnGoing;
            dataPack.DaysLeft = (int)onGoing.DaysLeft;
            dataPack.CurrentSuccessRate = onGoing.WinningPossibility;
        }
        else
        {
            dataPack.CurrentState = ECS.Get<CrewExpeditionFinishedComponent>(missionEntity).IsSuccess
                ? ExpeditionMisstionState.Success
                : ExpeditionMisstionState.Fail;
        }

        return dataPack;
    }

    #endregion

    #region Crew

    /// <summary>
    /// Every employee, marked Occupied while away on a mission.
    /// </summary>
    public static IReadOnlyList<CrewExpeditionMember> GetAllEmployee()
    {
        var result = new List<CrewExpeditionMember>();
        var query = ECS.EntityManager.CreateEntityQuery(ComponentType.ReadOnly<EmployeeTagComponent>());
        var employees = query.ToEntityArray(Allocator.Temp);
        foreach (var employee in employees)
        {
            result.Add(CreateMember(employee));
        }

        employees.Dispose();
        return result;
    }

    static CrewExpeditionMember CreateMember(Entity employee)
    {
        var isOnDuty = ECS.Has<CrewExpeditionMissionOnDutyComponent>(employee);
        return new CrewExpeditionMember
        {
            MemberEntity = employee,
            Level = GetEmployeeLevel(employee),
            Class = GetEmployeeArchetype(employee),
            CurrentState = isOnDuty ? CrewExpeditionMember.CrewState.Occupied : CrewExpeditionMember.CrewState.Available,
            MeetRequirementSlotIndex = isOnDuty ? ECS.Get<CrewExpeditionMissionOnDutyComponent>(employee).SlotIndex : -1,
        };
    }

    public static CharacterAttribute GetEmployeeArchetype(Entity employee)
    {
        return ECS.Get<CharacterArchetypeComponent>(employee).Archetype;
    }

    public static int GetEmployeeLevel(Entity employee)
    {
        return ECS.GetObject<BaseLevelData>(employee).Level;
    }

    /// <summary>
    /// The weapon type of the primary weapon, or of the default weapon when none is equipped;
    /// NONE when neither has a weapon type.
    /// </summary>
    public static WeaponType GetEmployeeCombatMasteryType(CrewExpeditionMember member)
    {
        var equipment = Singleton<EquipmentAssignSystem>.Instance;
        var weapon = equipment.GetEquippedItemInstance(member.MemberEntity, EquipmentSlot.PrimaryWeapon);
        if (!weapon.IsEquipment)
        {
            weapon = equipment.GetDefaultWeapon(member.MemberEntity);
        }

        return weapon.Config is EquipmentItemConfig config && config.EquipmentConfig is PistolWeaponConfig pistol
            ? pistol.WeaponType
            : WeaponType.NONE;
    }

    /// <summary>
    /// Whether the mission's base mastery points would raise the member's level in the mission's
    /// non-combat mastery.
    /// </summary>
    public static bool IsMemberBaseMasteryLevelUp(CrewExpeditionMember member, CrewExpeditionConfig config)
    {
        if (!ECS.HasObject<NonCombatMastery>(member.MemberEntity))
        {
            return false;
        }

        var mastery = ECS.GetObject<NonCombatMastery>(member.MemberEntity);
        var masteryType = config.Mission.NonCombatMasteryType;
        var points = mastery.GetPoints(masteryType);
        return mastery.GetLevel(masteryType, points + config.Mission.BaseMasteryPoints) > mastery.GetLevel(masteryType, points);
    }

    #endregion

    #region Gear score

    /// <summary>
    /// The sum of the slot gear scores of everything the employee has equipped.
    /// </summary>
    public static int GetEmployeeCrewExpeditionTotalGearScore(Entity employee)
    {
        if (!employee.Exists())
        {
            return 0;
        }

        var equipment = Singleton<EquipmentAssignSystem>.Instance;
        var score = 0;
        foreach (var slot in EnumTraits<EquipmentSlot>.Values)
        {
            var item = equipment.GetEquippedItemInstance(employee, slot);
            if (item.IsEquipment)
            {
                score += CalculateEmployeeSlotGearScore(slot, item.CurrentLevel, item.Rarity);
            }
        }

        return score;
    }

    /// <summary>
    /// Item level times the rarity cost times the slot's modifier, rounded; a rarity or slot the
    /// global config does not list scores 0.
    /// </summary>
    public static int CalculateEmployeeSlotGearScore(EquipmentSlot slot, int level, ItemRarity rarity)
    {
        if (!CrewExpeditionGlobalConfig.RARITY_COST.TryGetValue(rarity, out var rarityCost)
            || !CrewExpeditionGlobalConfig.EquipmentGearScoreModifier.TryGetValue(slot, out var slotModifier))
        {
            return 0;
        }

        return Mathf.RoundToInt(level * rarityCost * slotModifier);
    }

    #endregion

    #region Success rate

    /// <summary>
    /// The bonus the scanning towers give every mission: their summed quality q gives
    /// q / (q + ScanningTowerBonusFactorX), so 0 without a tower and never quite 1.
    /// </summary>
    public static float GetScanningTowerExtraSuccessRate()
    {
        var towerConfigId = SingletonScriptableObject<GameConfiguration>.Instance.ScanningTowerConfigId;
        if (towerConfigId == ConfigId.Empty)
        {
            return 0f;
        }

        var quality = 0f;
        var towers = ECS.GetEntitiesByConfig(towerConfigId, Allocator.Temp);
        foreach (var tower in towers)
        {
            if (ECS.Has<QualityComponent>(tower))
            {
                quality += ECS.Get<QualityComponent>(tower).Value;
            }
        }

        towers.Dispose();
        return quality / (quality + CrewExpeditionGlobalConfig.ScanningTowerBonusFactorX);
    }

    /// <summary>
    /// Every order of the employees, each a new list; the first is the given order.
    /// </summary>
    public static List<List<Entity>> DoPermuteEmployee(List<Entity> employees)
    {
        var result = new List<List<Entity>>();
        Permute(new List<Entity>(employees), 0, result);
        return result;
    }

    static void Permute(List<Entity> order, int start, List<List<Entity>> result)
    {
        if (start >= order.Count - 1)
        {
            result.Add(new List<Entity>(order));
            return;
        }

        for (var i = start; i < order.Count; i++)
        {
            (order[start], order[i]) = (order[i], order[start]);
            Permute(order, start + 1, result);
            (order[start], order[i]) = (order[i], order[start]);
        }
    }

    /// <summary>
    /// The best chance of success over the given orders of the crew, where employee i stands in
    /// required slot i; the first order reaching it is returned as the winning one.
    /// </summary>
    public static float GetBestCompletionRate(List<List<Entity>> employeeOrders, CrewExpeditionConfig config,
        out List<Entity> winningEmployees)
    {
        return GetBestCompletionRate(employeeOrders, config.Mission, out winningEmployees);
    }

    /// <summary>
    /// The requirement results of the best order of the members, with that order's chance of
    /// success.
    /// </summary>
    public static List<RequiredCharacterArchetypeData> GetBestEmployeeSet(CrewExpeditionMissionDataPack dataPack,
        List<CrewExpeditionMember> members, out float bestProbability, out List<Entity> bestEmployees)
    {
        var employees = new List<Entity>(members.Count);
        foreach (var member in members)
        {
            employees.Add(member.MemberEntity);
        }

        bestProbability = GetBestCompletionRate(DoPermuteEmployee(employees), dataPack.MissionBaseData, out bestEmployees);
        return GetRequirementResults(dataPack.MissionBaseData, bestEmployees);
    }

    /// <summary>
    /// The chance is the mean of the gear score reached (the crew's total over the required score,
    /// at most 1) and the share of required slots met, plus the scanning tower bonus, kept within
    /// 0 to 1.
    /// </summary>
    static float GetBestCompletionRate(List<List<Entity>> employeeOrders, CrewExpeditionMission mission,
        out List<Entity> winningEmployees)
    {
        winningEmployees = employeeOrders.Count > 0 ? employeeOrders[0] : new List<Entity>();
        var requirements = mission.RequiredCharacterArchetype;
        var requirementCount = requirements?.Count ?? 0;

        // The total does not depend on the order, so any order gives it.
        var gearScore = 0;
        foreach (var employee in winningEmployees)
        {
            gearScore += GetEmployeeCrewExpeditionTotalGearScore(employee);
        }

        var gearRate = mission.RequiredGearScore == 0 ? 1f : Mathf.Clamp01(gearScore / (float)mission.RequiredGearScore);
        var extraRate = GetScanningTowerExtraSuccessRate();

        var bestMet = -1;
        foreach (var order in employeeOrders)
        {
            var met = 0;
            for (var i = 0; i < requirementCount && i < order.Count; i++)
            {
                if (MeetsRequirement(requirements[i], order[i]))
                {
                    met++;
                }
            }

            if (met > bestMet)
            {
                bestMet = met;
                winningEmployees = order;
            }
        }

        var requirementRate = requirementCount == 0 ? 1f : Mathf.Max(bestMet, 0) / (float)requirementCount;
        return Mathf.Clamp01((gearRate + requirementRate) * 0.5f + extraRate);
    }

    static List<RequiredCharacterArchetypeData> GetRequirementResults(CrewExpeditionMission mission, IReadOnlyList<Entity> employees)
    {
        var result = new List<RequiredCharacterArchetypeData>();
        var requirements = mission.RequiredCharacterArchetype;
        for (var i = 0; i < (requirements?.Count ?? 0); i++)
        {
            result.Add(new RequiredCharacterArchetypeData
            {
                RequiredArchetypeData = requirements[i],
                RequireMeet = employees != null && i < employees.Count && MeetsRequirement(requirements[i], employees[i]),
            });
        }

        return result;
    }

    static bool MeetsRequirement(RequiredCharacterArchetype requirement, Entity employee)
    {
        return requirement.CharacterArchetype == GetEmployeeArchetype(employee)
            && requirement.RequiredLevel <= GetEmployeeLevel(employee);
    }

    #endregion
}
