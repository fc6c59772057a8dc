using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Localization.Zone;
using Unity.Entities;

namespace Oblelin.Game.ResourceNodes
{
    public partial class ResourceSystem
    {
        /// <summary>
        /// Gives every zone with map settings its tree; called once after a save is loaded, before
        /// the loaded resource nodes are added back.
        /// </summary>
        public void RegisterZones()
        {
            Entities
                .WithoutBurst()
                .ForEach((Entity entity, in ZoneComponent zoneComponent, in MapSettingsComponent mapSettingsComponent) =>
                {
                    RegisterZoneTree(entity, in zoneComponent, in mapSettingsComponent);
                }).Run();
        }

        protected override void OnUpdate()
        {
            // Zones whose resources were requested spawn them and fill their tree.
            Entities
                .WithStructuralChanges()
                .WithoutBurst()
                .ForEach((Entity entity, in ZoneComponent zoneComponent, in MapSettingsComponent mapSettingsComponent, in RequestSpawnResourcesComponent requestSpawnResourcesComponent) =>
                {
                    SpawnRequestedResources(entity, in zoneComponent, in mapSettingsComponent, in requestSpawnResourcesComponent);
                }).Run();

            // Resource nodes created at runtime get their transform and join their zone's tree.
            Entities
                .WithAll<ResourceNodeComponent>()
                .WithStructuralChanges()
                .WithoutBurst()
                .ForEach((Entity entity, in CreatedZoneObjectComponent createdZoneObjectComponent) =>
                {
                    InitializeCreatedResource(entity, in createdZoneObjectComponent);
                }).Run();
        }
    }
}
