/*
 * Internal untyped component container with a count, and a callback a zone component receives when
 * attached to a Zone.
 */
using System;

namespace Oblelin.Engine.ZoneManagement
{
    internal interface IComponentContainer
    {
        Type ComponentType { get; }
        void Add(object component);
        void Remove(object component);
        int Count { get; }
    }

    public interface IZoneComponentOnAttachToZoneListener
    {
        void OnAttached(Zone zone);
    }
}
