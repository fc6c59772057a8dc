using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;

namespace Oblelin.Game.General.Building
{
    public partial class WallSystem
    {
        /// <summary>
        /// Every wall marked invalid is fitted against the current zone's grid-indexed entities;
        /// the marker removal waits for the end-of-simulation buffer.
        /// </summary>
        protected override void OnUpdate()
        {
            var entities = EntityManager.GetBuffer<MapEntityData>(m_zoneProvider.CurrentZoneEntity).Reinterpret<Entity>();
            EntityCommandBuffer ecb = World.GetOrCreateSystem<EndSimulationEntityCommandBufferSystem>().CreateCommandBuffer();

            Entities
                .WithAll<AdjacentWallsInvalidComponent>()
                .WithoutBurst()
                .ForEach((Entity entity, TileableBuildingController controller, in GridPositionComponent gridPositionComponent, in WallComponent wallComponent) =>
                {
                    UpdateController(entity, controller, in gridPositionComponent, in entities, in wallComponent, ecb);
                }).Run();
        }
    }
}
