/*
 * Keeps the list of daily crew expedition missions and manages each mission's life on its ECS
 * entity. Updates run only while a NextDayComponent singleton exists; each one advances ongoing
 * missions and rebuilds the daily list from the remaining missions. Unlocking the expedition
 * console also rebuilds the list, starting from the current one. Starting a mission attaches
 * duration, odds, assigned employees and rewards to the mission entity; recalling or collecting
 * the mission releases the employees and destroys that entity.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.CommonECS;
using Oblelin.Game.Item;
using Oblelin.Game.Loot;
using Oblelin.Game.Phase;
using Oblelin.Game.Storage;
using Game.CrewExpedition;
using Unity.Collections;
using Unity.Entities;

public partial class CrewExpeditionSystem : MainThreadSystemBase
{
    public IReadOnlyList<CrewExpeditionConfig> DailyMissions => m_dailyMissions;
    
    /// <summary>
    /// Starts as an empty list and is replaced whole, never edited in place.
    /// </summary>
    IReadOnlyList<CrewExpeditionConfig> m_dailyMissions;

    protected override void OnCreate()
    {
        base.OnCreate();

        // Paired with the removal in OnDestroy, so the event bus keeps no handler for a destroyed
        // system.
        EventBus.AddListener<BuildingConsoleType>(GameEvents.UNLOCK_CONSOLE_TYPE, OnCrewExpeditionConsoleUnlocked);

        m_dailyMissions = new List<CrewExpeditionConfig>();

        RequireSingletonForUpdate<NextDayComponent>();
    }

    protected override void OnUpdate(EntityCommandBuffer ecb)
    {
        UpdateOngoingMissions();

        var remainingMissions = CrewExpeditionMissionHelper.GetRemainingMissions();
        var newDailyMission = GenerateDailyExpeditionMission(remainingMissions);

        m_dailyMissions = newDailyMission;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventBus.RemoveListener<BuildingConsoleType>(GameEvents.UNLOCK_CONSOLE_TYPE, OnCrewExpeditionConsoleUnlocked);
    }

    #region Event Handle

    void OnCrewExpeditionConsoleUnlocked(BuildingConsoleType buildingType)
    {
        if (buildingType != BuildingConsoleType.Expedition) return;

        var newDailyMission = GenerateDailyExpeditionMission(m_dailyMissions);
        m_dailyMissions = newDailyMission;
    }

    #endregion

    #region Helper Functions

    void GenerateMissionEntities()
    {
        var missionConfigs = SingletonScriptableObject<ObjectDatabase>.Instance
            .GetObjectsCached<CrewExpeditionConfig>();

        foreach (var missionConfig in missionConfigs)
        {
            missionConfig.CreateEntity();
        }
    }

    IReadOnlyList<CrewExpeditionConfig> GenerateDailyExpeditionMission(
        IReadOnlyList<CrewExpeditionConfig> previousMissions)
    {
        return CrewExpeditionMissionHelper.GenerateDailyExpeditionMission(previousMissions);
    }

    Entity GenerateMissionEntityByConfig(CrewExpeditionConfig missionConfig)
    {
        return missionConfig.CreateEntity();
    }

    #endregion

    // Command
    public void StartCrewExpeditionMission(Entity missionEntity, List<Entity> employees)
    {
        // The permuted copies are scored against the mission config; the best completion rate and
        // the employees that reach it are what the rest of the method uses.
        var copiedEmployees = CrewExpeditionMissionHelper.DoPermuteEmployee(employees);

        var goal = ECS.GetConfig<CrewExpeditionConfig>(missionEntity);
        var chanceConfig = ECS.GetConfig<CrewExpeditionConfig>(missionEntity);
        var completionRate = CrewExpeditionMissionHelper.GetBestCompletionRate(copiedEmployees, chanceConfig,
            out var winningEmployees);

        if (ECS.EntityManager.HasComponent<CrewExpeditionTagComponent>(missionEntity))

        ECS.EntityManager.AddComponentData(missionEntity, new CrewExpeditionOnGoingComponent
        {
            DaysLeft = goal.Mission.Duration,
            WinningPossibility = completionRate
        });

        ECS.EntityManager.AddBuffer<CrewExpeditionEmployeeBufferElement>(missionEntity);

        var requiredCharacterArchetypes = ECS.GetConfig<CrewExpeditionConfig>(missionEntity).Mission
            .RequiredCharacterArchetype;

        // Winning employees are matched to required slots by position, so the required list must
        // have at least as many entries as there are winning employees.
        for (var i = 0; i < winningEmployees.Count; i++)
        {
            var requiredLevelIndex = -1;

            if (requiredCharacterArchetypes[i].CharacterArchetype ==
                CrewExpeditionMissionHelper.GetEmployeeArchetype(winningEmployees[i]) &&
                requiredCharacterArchetypes[i].RequiredLevel <=
                CrewExpeditionMissionHelper.GetEmployeeLevel(winningEmployees[i]))
            {
                // Example: required slot 1 asks for a given archetype at level 3. A winning
                // employee 1 of that archetype at level 4 gets SlotIndex 1, while one at level 2
                // or of another archetype gets -1.
                requiredLevelIndex = i;
            }

            ECS.EntityManager.AddComponentData(winningEmployees[i], new CrewExpeditionMissionOnDutyComponent()
            {
                SlotIndex = requiredLevelIndex
            });

            // The buffer is fetched again on every pass because adding a component to the employee
            // is a structural change that invalidates earlier DynamicBuffer handles.
            var buffer = ECS.EntityManager.GetBuffer<CrewExpeditionEmployeeBufferElement>(missionEntity);

            buffer.Add(new CrewExpeditionEmployeeBufferElement()
            {
                Employee = winningEmployees[i]
            });
        }

        var rewardsBuffer = EntityManager.AddBuffer<ResourceOutput>(missionEntity);

        // Random rewards are rolled once, when the mission starts, and stored with the fixed
        // rewards, so collecting later pays out exactly what was rolled here.
        var randomRewards = LootHelper.CalculateRewards(goal.Mission.RandomRewards);

        foreach (var randomReward in randomRewards)
        {
            rewardsBuffer.Add(new ResourceOutput()
            {
                Value = randomReward.ItemID,
                Amount = randomReward.Quantity,
                Level = randomReward.Level
            });
        }

        foreach (var fixedReward in goal.Mission.FixedRewards)
        {
            rewardsBuffer.Add(new ResourceOutput()
            {
                Value = fixedReward.ItemID,
                Amount = fixedReward.Quantity,
                Level = fixedReward.Level
            });
        }
    }

    void RecallCrewExpeditionMission(Entity missionEntity)
    {
        // Employees are released first because their list lives in a buffer on the mission entity
        // that is about to be destroyed.
        ReleaseMissionEmployees(missionEntity);

        ECS.EntityManager.DestroyEntity(missionEntity);
    }

    void CollectMissionReward(Entity missionEntity)
    {
        MoneyHelper.TryAddMoney(ECS.GetConfig<CrewExpeditionConfig>(missionEntity).Mission.Money);

        var inventory = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
        var rewardBuffer = ECS.EntityManager.GetBuffer<ResourceOutput>(missionEntity);

        foreach (var reward in rewardBuffer)
        {
            var rewardItem = new ItemQuantity(reward.Value, reward.Amount, reward.Level);
            // Each reward goes into the warehouse storage only if CanAdd accepts it; the mission
            // money has already been paid above in any case.
            if (inventory.CanAdd(new ItemQuantity(rewardItem)))
            {
                inventory.Add(rewardItem);
            }
        }

        ReleaseMissionEmployees(missionEntity);

        EntityManager.DestroyEntity(missionEntity);
    }

    void ReleaseMissionEmployees(Entity missionEntity)
    {
        // Copied to a temporary native array because removing components is a structural change
        // that would invalidate the buffer during the loop; the copy is disposed afterwards.
        var employees = ECS.EntityManager.GetBuffer<CrewExpeditionEmployeeBufferElement>(missionEntity)
            .ToNativeArray(Allocator.Temp);

        foreach (var employee in employees)
        {
            ECS.EntityManager.RemoveComponent<CrewExpeditionMissionOnDutyComponent>(employee.Employee);
        }

        employees.Dispose();
    }
}
