/*
 * Shared component, so entities are grouped into chunks by their zone config id.
 */
using Oblelin.Engine.Database;
using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.ZoneManagement
{
    public struct ZoneComponent : ISharedComponentData
    {
        public ConfigId Zone;
    }
}
