using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.BasePlanning.Terrain
{
    public partial class MapTerrainSystem
    {
        /// <summary>
        /// Zone entities are set up once: the TerrainComponent added first keeps them out of this
        /// pass afterwards.
        /// </summary>
        protected override void OnUpdate()
        {
            Entities
                .WithAll<ZoneEntityComponent>()
                .WithNone<TerrainComponent>()
                .WithStructuralChanges()
                .WithoutBurst()
                .ForEach((Entity entity, in ZoneComponent zoneComponent) =>
                {
                    OnUpdate(entity, in zoneComponent);
                }).Run();
        }
    }
}
