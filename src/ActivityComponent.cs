/*
 * ECS dynamic-buffer element that pairs an entity with an Activity value, so one entity can hold
 * several pairs.
 */
using System.Runtime.CompilerServices;

public struct ActivityComponent : Unity.Entities.IBufferElementData
{
    public Unity.Entities.Entity ActivityProvider;
    public Activity ActivityType;
}
