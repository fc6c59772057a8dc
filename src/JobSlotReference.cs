/*
 * Points at one JobSlotData element by building entity and index, reads and writes it, and moves
 * employees into and out of that slot. Assigning and unassigning keep the employee's
 * CompanionBuildingAssigningComponent and JobNeedComponent in step with the slot, add
 * QualityCalculateComponent to the building and dispatch a building event. Equality uses building
 * and index, so separately created references to the same slot compare equal.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.Character;
using Oblelin.Game.Visitor.Needs;
using I2.Loc;
using System;
using Unity.Entities;
using UnityEngine;
using static Oblelin.Engine.Events.EventBus;

public class JobSlotReference : IEquatable<JobSlotReference>, IValidable
{
    public Entity Building { get; private set; } = Entity.Null;
    public int Index { get; private set; }

    /// <summary>
    /// JobSlotData is a struct, so changes to a copy reach the buffer only when written back
    /// through the private setter.
    /// </summary>
    public JobSlotData Data
    {
        get
        {
            var slots = ECS.GetDynamicBuffer<JobSlotData>(Building);
            return slots[Index];
        }
        private set
        {
            var slots = ECS.GetDynamicBuffer<JobSlotData>(Building);
            slots[Index] = value;
        }
    }

    public BuildingConfig BuildingConfig { get; private set; }
    public JobSlotConfig Config { get; private set; }

    public bool HasAssignedEmployee => IsValid && ECS.Exists(Data.CompanionEntity);

    public float QualityPoints
    {
        get
        {
            if (HasAssignedEmployee)
            {
                return BuildingQualityUtils.GetEmployeeAttributeBonus(Config, Data.CompanionEntity);
            }
            return 0;
        }
    }

    /// <summary>
    /// Only the building's existence is checked, so callers must keep Index within the buffer's
    /// length.
    /// </summary>
    public bool IsValid => ECS.Exists(Building);
    bool IValidable.IsValid() => IsValid;

    public JobSlotReference(Entity building, int index)
    {
        Building = building;
        Index = index;
        BuildingConfig = ECS.GetConfig<BuildingConfig>(Building);
        // Slot configs are matched to buffer elements by the same index, so the building's
        // JobSlots list and its buffer must line up.
        Config = BuildingConfig.JobSlots[Index];
    }

    public void UnassignEmployee()
    {
        if (!IsValid) return;

        // The previous occupant is read before the slot is cleared, so its components can be
        // updated afterwards; if that entity no longer exists, only the slot is cleared.
        var jobSlot = Data;
        var entity = jobSlot.CompanionEntity;
        jobSlot.CompanionEntity = Entity.Null;
        Data = jobSlot;

        if (ECS.Exists(entity))
        {
            ECS.Remove<CompanionBuildingAssigningComponent>(entity);
            ECS.Add<JobNeedComponent>(entity);
            ECS.Add<QualityCalculateComponent>(Building);
            Dispatch(BuildingEvents.ON_COMPANION_UNASSIGNED, (BuildingConfig, entity));
        }
    }

    public void AssignEmployee(Entity employee)
    {
        if (!IsValid) return;

        var jobSlot = Data;
        // Assigning the current occupant again returns early instead of removing and re-adding it.
        if (jobSlot.CompanionEntity == employee) return;

        // The slot's occupant is removed, then the employee leaves any other slot it holds; the
        // earlier copy in jobSlot is still safe to write back because only CompanionEntity
        // changes.
        UnassignEmployee();

        if (JobSystemHelper.IsAssignedToBuilding(employee))
        {
            JobSystemHelper.UnassignEmployee(employee);
        }

        jobSlot.CompanionEntity = employee;
        Data = jobSlot;

        ECS.Add(employee, new CompanionBuildingAssigningComponent()
        {
            Building = Building,
            JobSlotIndex = Index
        });
        ECS.Remove<JobNeedComponent>(employee);
        ECS.Add<QualityCalculateComponent>(Building);
        Dispatch(BuildingEvents.ON_COMPANION_ASSIGNED, (BuildingConfig, employee));
    }

    #region Equatable
    public override bool Equals(object obj)
    {
        return Equals(obj as JobSlotReference);
    }

    public bool Equals(JobSlotReference other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;
        return Building == other.Building &&
            Index == other.Index;
    }

    public override int GetHashCode()
    {
        return (Building, Index).GetHashCode();
    }

    public static bool operator ==(JobSlotReference a, JobSlotReference b)
    {
        if (a is null)
        {
            if (b is null)
            {
                return true;
            }
            return false;
        }
        return a.Equals(b);
    }

    public static bool operator !=(JobSlotReference a, JobSlotReference b)
    {
        return !(a == b);
    }
    #endregion
}
