/*
 * Orders entities by their WealthComponent value, richest first.
 */
using System.Collections.Generic;
using Unity.Entities;
using Oblelin.Game.Visitor;

public struct VisitorWealthComparer : IComparer<Entity>
{
    public EntityManager EntityManager;

    public int Compare(Entity x, Entity y)
    {
        var wealthX = EntityManager.GetComponentData<WealthComponent>(x);
        // The negation reverses the order: wealth 10 against 5 gives -1, so x sorts first. The
        // EntityManager field must be set before sorting.
        return -wealthX.Value.CompareTo(EntityManager.GetComponentData<WealthComponent>(y).Value);
    }
}
