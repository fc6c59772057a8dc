/*
 * Finds job slots on every building with a JobSlotData buffer, and assigns or unassigns employees
 * through JobSlotReference. The cached queries select job buildings, employees without a
 * CompanionBuildingAssigningComponent and employees with one. Auto-assignment gathers unassigned
 * employees and empty slots, scores each pair by the quality that employee would provide in that
 * slot, and passes the score matrix to a Hungarian algorithm solver to pick a slot per employee.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Character;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

/// <summary>
/// Helps you asigning and unassigning employees 
/// </summary>
public static class JobSystemHelper
{
    static EntityQueryWrapper m_jobBuildings = new EntityQueryWrapper(ECS.CreateReadOnlyQuery<JobSlotData>);
    static EntityQueryWrapper m_unassignedEmployees = new EntityQueryWrapper(BuildUnassignedEmployeeQuery);
    static EntityQueryWrapper m_assignedEmployees = new EntityQueryWrapper(BuildAssignedEmployeeQuery);

    public static EntityQuery Buildings => m_jobBuildings.Query;
    public static EntityQuery UnassignedEmployees => m_unassignedEmployees.Query;
    public static EntityQuery AssignedEmployees => m_assignedEmployees.Query;

    public static DynamicBuffer<JobSlotData> GetJobSlots(Entity building)
    {
        return building.GetDynamicBuffer<JobSlotData>();
    }

    public static JobSlotData GetJobSlot(Entity building, int index)
    {
        return GetJobSlots(building)[index];
    }

    public static void AutoAssignUnemployedEmployees()
    {
        // TempJob arrays must be disposed, so the finally block releases it even if assignment
        // throws.
        NativeArray<Entity> employees = UnassignedEmployees.ToEntityArray(Allocator.TempJob);
        try
        {
            List<JobSlotReference> slots = GetEmptySlots();

            // Find best assignment
            var assignment = CalculateBestAssignment(employees, slots);

            // Execute
            for (int i = 0; i < employees.Length; i++)
            {
                // Only indices that name a real slot are used; any other result leaves that
                // employee unassigned.
                var slotIndex = assignment[i];
                if (slotIndex >= 0 && slotIndex < slots.Count)
                {
                    slots[slotIndex].AssignEmployee(employees[i]);
                }
            }
        }
        finally
        {
            employees.Dispose();
        }
    }

    public static List<JobSlotReference> GetAllSlots(List<JobSlotReference> list = null)
    {
        return GetSlots(list: list);
    }

    public static List<JobSlotReference> GetEmptySlots(List<JobSlotReference> list = null)
    {
        // A slot counts as empty when its CompanionEntity does not exist, so a slot held by a
        // destroyed employee is offered again.
        return GetSlots((building, slotData) => !slotData.CompanionEntity.Exists(), list);
    }

    public static List<JobSlotReference> GetBuildingSlots(Entity building, List<JobSlotReference> list = null)
    {
        if (list == null) list = new List<JobSlotReference>();

        DynamicBuffer<JobSlotData> buffer = GetJobSlots(building);
        for (int i = 0; i < buffer.Length; i++)
        {
            list.Add(new JobSlotReference(building, i));
        }
        return list;
    }

    public static List<JobSlotReference> GetSlots(Func<Entity, JobSlotData, bool> predicate = null, List<JobSlotReference> list = null)
    {
        // A passed list is appended to and not cleared, so callers can reuse one list or merge
        // results.
        if (list == null) list = new List<JobSlotReference>();

        NativeArray<Entity> entities = m_jobBuildings.Query.ToEntityArray(Allocator.TempJob);
        try
        {
            foreach (Entity entity in entities)
            {
                DynamicBuffer<JobSlotData> buffer = GetJobSlots(entity);
                for (int i = 0; i < buffer.Length; i++)
                {
                    // A null predicate accepts every slot.
                    if (predicate == null || predicate(entity, buffer[i]))
                    {
                        list.Add(new JobSlotReference(entity, i));
                    }
                }
            }
        }
        finally
        {
            entities.Dispose();
        }

        return list;
    }

    public static bool IsAssignedToBuilding(Entity entity)
    {
        return entity.Has<CompanionBuildingAssigningComponent>();
    }

    public static bool HasStaffAssigned(Entity building)
    {
        DynamicBuffer<JobSlotData> buffer = building.GetDynamicBuffer<JobSlotData>();
        for (int i = 0; i < buffer.Length; i++)
        {
            // One slot with an existing companion is enough; a building with an empty buffer
            // reports false.
            if (buffer[i].CompanionEntity.Exists()) return true;
        }
        return false;
    }

    public static JobSlotReference GetAssignedSlot(Entity entity)
    {
        // Returns null for entities with no assignment instead of building a reference to some
        // default slot.
        if (!entity.Has<CompanionBuildingAssigningComponent>())
            return null;

        CompanionBuildingAssigningComponent component = entity.Get<CompanionBuildingAssigningComponent>();
        return new JobSlotReference(component.Building, component.JobSlotIndex);
    }

    public static void UnassignEmployee(Entity entity)
    {
        // Unlike GetAssignedSlot, this expects the component to be present; AssignEmployee checks
        // IsAssignedToBuilding before calling it.
        CompanionBuildingAssigningComponent data = entity.Get<CompanionBuildingAssigningComponent>();
        JobSlotReference job = new JobSlotReference(data.Building, data.JobSlotIndex);
        job.UnassignEmployee();
    }

    public static bool MatchJob(Entity employee, JobSlotReference job, bool includeProficiency)
    {
        // Each preferred attribute must reach its QualityPoints: a requirement of 5 fails for an
        // attribute of 4 and passes for 5. With includeProficiency, each preferred proficiency
        // must also appear in the employee's buffer. The first failure ends the checks.
        bool match = true;
        var attributes = ECS.Get<CharacterAttributesComponent>(employee);
        var combatStats = ECS.GetObject<CombatStatsComponent>(employee);
        CharacterAttributesDataProvider dataProvider
            = new CharacterAttributesDataProvider(attributes, combatStats);
        for (int i = 0; i < job.Config.PreferredAttrubites.Count; i++)
        {
            var attribute = job.Config.PreferredAttrubites[i];
            if (dataProvider.Get(attribute.Attribute) < attribute.QualityPoints)
            {
                match = false;
                break;
            }
        }

        if (includeProficiency)
        {
            var proficiencies = ECS.GetDynamicBuffer<VisitorProficiencyElementData>(employee);
            for (int i = 0; i < job.Config.PreferredProficiencies.Count; i++)
            {
                var proficiency = job.Config.PreferredProficiencies[i];

                int index = proficiencies.FindIndex(p => p.Value == proficiency);
                if (index < 0)
                {
                    match = false;
                    break;
                }
            }
        }

        return match;
    }

    static int[] CalculateBestAssignment(NativeArray<Entity> employees, List<JobSlotReference> slots)
    {
        // Rows are employees and columns are slots; each cell is the provided quality cast to int,
        // so 3.7 becomes 3.
        int[,] costs = new int[employees.Length, slots.Count];
        for (int e = 0; e < employees.Length; e++)
        {
            for (int s = 0; s < slots.Count; s++)
            {
                var employee = employees[e];
                var job = slots[s];
                costs[e, s] = (int)BuildingQualityUtils.CalculateEmployeeProvidedQuality(job.Building, employee, job.Index);
            }
        }
        // The scores pass through ReverseArrayValue and SquareArray before the solver; the caller
        // reads the result as one slot column per employee row.
        return HungarianAlgorithm.HungarianAlgorithm.FindAssignments(
            costs.ReverseArrayValue().SquareArray());
    }

    /// <summary>
    /// Unassigned means tagged as an employee and lacking the same component IsAssignedToBuilding
    /// checks.
    /// </summary>
    static EntityQuery BuildUnassignedEmployeeQuery()
    {
        return ECS.EntityManager.CreateEntityQuery(new EntityQueryDesc()
        {
            All = new ComponentType[]
            {
                ComponentType.ReadOnly<EmployeeTagComponent>(),
            },
            None = new ComponentType[]
            {
                ComponentType.ReadOnly<CompanionBuildingAssigningComponent>(),
            },
        });
    }

    static EntityQuery BuildAssignedEmployeeQuery()
    {
        return ECS.EntityManager.CreateEntityQuery(new EntityQueryDesc()
        {
            All = new ComponentType[]
            {
                ComponentType.ReadOnly<EmployeeTagComponent>(),
                ComponentType.ReadOnly<CompanionBuildingAssigningComponent>(),
            },
        });
    }
}
