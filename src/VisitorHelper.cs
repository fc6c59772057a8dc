/*
 * Collects the entity queries and helpers used to find and manage visitors, employees and
 * merchants. Each query is built by a factory delegate held in an EntityQueryWrapper, and the
 * public properties expose the query or its current entity count. Other helpers gather food
 * preferences, spawn a random visitor at the HQ entry, decide whether and how an employee can be
 * fired, and check whether a building has staff.
 */
using System.Collections.Generic;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Game;
using Oblelin.Game.BaseCamp.Economy;
using Oblelin.Game.Equipment;
using Oblelin.Game.Item;
using Oblelin.Game.UI;
using Oblelin.Game.Visitor;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Visitor.Needs;
using Game.Visitor.Scripts;
using Oblelin.Game.BaseCamp;

public static class VisitorHelper
{
    /// <summary>
    /// Visitors without an UnhirableComponent, whether or not they are nonresident.
    /// </summary>
    private static EntityQueryWrapper m_hirableVisitorQuery = new EntityQueryWrapper(CreateHirableVisitorQuery);
    private static EntityQueryWrapper m_employeeQuery = new EntityQueryWrapper(ECS.CreateReadOnlyQuery<EmployeeTagComponent>);
    /// <summary>
    /// Resident visitors: VisitorTagComponent present and NonresidentComponent absent.
    /// </summary>
    private static EntityQueryWrapper m_visitorQuery = new EntityQueryWrapper(CreateVisitorQuery);
    private static EntityQueryWrapper m_merchantQuery = new EntityQueryWrapper(ECS.CreateReadOnlyQuery<MerchantTagComponent>);
    /// <summary>
    /// Resident visitors that also have a FoodNeedComponent.
    /// </summary>
    private static EntityQueryWrapper m_hungryVisitorQuery = new EntityQueryWrapper(CreateHungryVisitorQuery);
    private static EntityQueryWrapper m_hungryEmployeeQuery = new EntityQueryWrapper(CreateHungryEmployeeQuery);

    public static EntityQuery Employees => m_employeeQuery.Query;

    public static EntityQuery Visitors => m_visitorQuery.Query;

    public static EntityQuery Merchants => m_merchantQuery.Query;

    public static EntityQuery HungryEmployees => m_hungryEmployeeQuery.Query;

    public static EntityQuery HungryVisitors => m_hungryVisitorQuery.Query;

    /// <summary>
    /// Counts are computed fresh from the query on each access.
    /// </summary>
    public static int HirableVisitorCount => m_hirableVisitorQuery.Query.CalculateEntityCount();

    public static int EmployeeCount => m_employeeQuery.Query.CalculateEntityCount();

    /// <summary>
    /// The base is run by the player character, who heads the employee roster.
    /// </summary>
    public static Entity Manager => Singleton<GameData>.Instance.PlayerEntity;

    /// <summary>
    /// With InitialMaxHiring at 5, having 5 or more employees counts as full.
    /// </summary>
    public static bool HasReachedMaxEmployee()
    {
        return EmployeeCount >= SingletonScriptableObject<BaseNPCSpawnOrderConifg>.Instance.InitialMaxHiring;
    }

    public static EntityQuery HirableVisitorQuery => m_hirableVisitorQuery.Query;

    /// <summary>
    /// Matches entities tagged as visitor or employee (either one) that have both a
    /// FoodPreferenceComponent buffer and a UnityInstanceComponent. The query is obtained through
    /// ECS.GetEntityQuery on each call.
    /// </summary>
    public static EntityQuery GetFoodPreferenceComponentQuery()
    {
        var desc = new EntityQueryDesc
        {
            Any = new[]
            {
                ComponentType.ReadOnly<VisitorTagComponent>(),
                ComponentType.ReadOnly<EmployeeTagComponent>(),
            },
            All = new[]
            {
                ComponentType.ReadOnly<FoodPreferenceComponent>(),
                ComponentType.ReadOnly<UnityInstanceComponent>()
            }
        };
        return ECS.GetEntityQuery(desc);
    }

    /// <summary>
    /// Merges the food preference buffers of every entity in the query into one set of distinct
    /// items; an empty query gives an empty collection.
    /// </summary>
    public static IReadOnlyCollection<ItemConfig> GetVisitorFoodPreference(EntityQuery filterQuery)
    {
        HashSet<ItemConfig> visitorFoodPreference = new HashSet<ItemConfig>();

        // The TempJob array is disposed right after the loop, so no entity array outlives the
        // call.
        NativeArray<Entity> entityArray = filterQuery.ToEntityArray(Allocator.TempJob);

        for (int i = 0; i < entityArray.Length; i++)
        {
            var foodPreferences = ECS.GetDynamicBuffer<FoodPreferenceComponent>(entityArray[i]);

            foreach (FoodPreferenceComponent foodPreference in foodPreferences)
            {
                if (!visitorFoodPreference.Contains(foodPreference.Item))
                {
                    visitorFoodPreference.Add(foodPreference.Item);
                }
            }
        }

        entityArray.Dispose();

        return visitorFoodPreference;
    }

    static EntityQuery CreateHirableVisitorQuery()
    {
        return ECS.EntityManager.CreateEntityQuery(new[]
        {
            new EntityQueryDesc
            {
                // Hirable is decided only by the absence of UnhirableComponent on a visitor-tagged
                // entity.
                None = new ComponentType[] { ComponentType.ReadOnly<UnhirableComponent>() },
                All = new ComponentType[] { ComponentType.ReadOnly<VisitorTagComponent>() },
            },
        });
    }

    static EntityQuery CreateVisitorQuery()
    {
        return ECS.EntityManager.CreateEntityQuery(new[]
        {
            new EntityQueryDesc
            {
                None = new ComponentType[] { ComponentType.ReadOnly<NonresidentComponent>() },
                All = new ComponentType[] { ComponentType.ReadOnly<VisitorTagComponent>() },
            },
        });
    }

    static EntityQuery CreateHungryVisitorQuery()
    {
        return ECS.EntityManager.CreateEntityQuery(new[]
        {
            new EntityQueryDesc
            {
                None = new ComponentType[] { ComponentType.ReadOnly<NonresidentComponent>() },
                All = new ComponentType[] { ComponentType.ReadOnly<VisitorTagComponent>(), ComponentType.ReadOnly<FoodNeedComponent>() },
            },
        });
    }

    /// <summary>
    /// Employees are filtered the same way as hungry visitors: a food need is present and the
    /// nonresident marker is absent.
    /// </summary>
    static EntityQuery CreateHungryEmployeeQuery()
    {
        return ECS.EntityManager.CreateEntityQuery(new[]
        {
            new EntityQueryDesc
            {
                None = new ComponentType[] { ComponentType.ReadOnly<NonresidentComponent>() },
                All = new ComponentType[] { ComponentType.ReadOnly<EmployeeTagComponent>(), ComponentType.ReadOnly<FoodNeedComponent>() },
            },
        });
    }

    /// <summary>
    /// Generates a visitor entity, spawns its base NPC at the HQ entry tile with zero rotation and
    /// without hiring it on arrival, and returns that entity.
    /// </summary>
    public static Entity GenerateRandomVisitor()
    {
        var position = TeleportCharacterHelper.GetHQEntryTilePosition();

        var visitor = VisitorGenerator.GenerateVisitor(false);
        BaseNPCFactory.CreateBaseNPC(new BaseNPCSpawnData()
        {
            Position = position,
            Rotation = Vector3.zero,
            HireInstantly =  false
        }, visitor);

        return visitor;
    }
    
    /// <summary>
    /// An employee cannot be fired if marked unfireable or while on an expedition mission.
    /// </summary>
    public static bool CanFire(Entity employee)
    {
        return !ECS.Has<UnFireableComponent>(employee) && !ECS.Has<CrewExpeditionMissionOnDutyComponent>(employee);
    }
    
    /// <summary>
    /// Teardown order: the employee tag is removed first and the fired event is broadcast with the
    /// entity still alive, then equipment, job slot, shelter and portrait are released, and the
    /// entity is destroyed last because every earlier step still reads it.
    /// </summary>
    public static void FireEmployee(Entity employee)
    {
        if (!CanFire(employee))
        {
            // A refused firing only logs an error and leaves the entity unchanged.
            Debug.LogError("Employee cannon't be fired");
            return;
        }
        
        ECS.Remove<EmployeeTagComponent>(employee);
        EventBus.Broadcast(VisitorEvents.EMPLOYEE_FIRED, employee, employee);
        
        Singleton<EquipmentAssignSystem>.Instance.RemoveAllEquipment(employee);

        if (JobSystemHelper.IsAssignedToBuilding(employee))
        {
            JobSystemHelper.UnassignEmployee(employee);
        }

        HousingHelper.RemoveEmployeeFromShelter(employee);
        MonoSingleton<CharacterPortraitManager>.Instance.ReleasePortrait(employee);
        
        ECS.EntityManager.DestroyEntity(employee);
    }
    
    /// <summary>
    /// A slot counts as staffed only if its companion entity still exists, so slots pointing at
    /// destroyed entities are ignored; a building with no slots returns false.
    /// </summary>
    public static bool HasStaffAssigned(Entity building)
    {
        var jobSlots = ECS.GetDynamicBuffer<JobSlotData>(building);
        for (int i = 0; i < jobSlots.Length; i++)
        {
            if (ECS.Exists(jobSlots[i].CompanionEntity))
            {
                return true;
            }
        }

        return false;
    }
}
