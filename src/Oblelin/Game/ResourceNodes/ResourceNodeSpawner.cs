/*
 * Marks a resource node waiting to be initialized at a position, and ties a node to a UniqueId.
 */
using Unity.Entities;
using Unity.Mathematics;
using Oblelin.Engine;

namespace Oblelin.Game.ResourceNodes
{
    public struct InitResourceNodeComponent : IComponentData
    {
        public float3 Position;
    }

    public struct ResourceNodeComponent : IComponentData
    {
        public UniqueId ConvertedId;
    }

}
