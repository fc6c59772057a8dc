/*
 * EntityRef wraps an ECS Entity with implicit conversions both ways. SharedEntity exposes it as a
 * serializable Behavior Designer shared variable for tree tasks.
 */
using System;
using BehaviorDesigner.Runtime;
using Unity.Entities;

public struct EntityRef
{
    public Entity Entity { get; set; }

    public static implicit operator Entity(EntityRef @ref) => @ref.Entity;
    public static implicit operator EntityRef(Entity entity) => new() { Entity = entity };
}


[Serializable]
public class SharedEntity : SharedVariable<EntityRef>
{
    public static implicit operator SharedEntity(EntityRef value) { return new SharedEntity { mValue = value }; }
}
