/*
 * Serializable Behavior Designer shared variable that wraps a WanderZone implicitly from its
 * value.
 */
using System;
using BehaviorDesigner.Runtime;

[Serializable]
public class SharedWanderZone : SharedVariable<WanderZone>
{
    public static implicit operator SharedWanderZone(WanderZone value) { return new SharedWanderZone { mValue = value }; }
}
