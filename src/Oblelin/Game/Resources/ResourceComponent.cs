/*
 * An amount of one resource, identified by its config id.
 */
using Unity.Entities;
using Oblelin.Engine.Database;

namespace Oblelin.Game.Resources
{
    public struct ResourceComponent : IComponentData
    {
        public ConfigId ResourceConfigId;
        public int Amount;
    }
}
