using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.Harvesting.HarvesterBuilding
{
    /// <summary>
    /// For referencing the wireframe UI representing the interaction object
    /// </summary>
    public struct BuildingHarvestInteractionData
    {
        /// <summary>
        /// World-space centre of the interaction area.
        /// </summary>
        public float3 InteractionCenter;
        /// <summary>
        /// Same units as InteractionCenter.
        /// </summary>
        public float InteractionRadius;
        /// <summary>
        /// The building entity this interaction area belongs to.
        /// </summary>
        public Entity ParentEntity;
    }

    public struct HarvesterBuildingComponent : IConfigComponentData
    {
        /// <summary>
        /// The radius around the harvester building where it shows the range it can harvest.
        /// </summary>
        public float Radius;
    }
}
