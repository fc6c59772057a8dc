/*
 * Keeps each map entity's foundation instance array tied to zone presence. Entities without
 * CurrentZoneComponent lose their FoundationInstancesComponent. Map entities in the current zone
 * that lack one are given a new array, sized by their map settings, together with an update tag.
 * An entity that re-enters a zone therefore starts with a fresh array rather than its previous
 * data.
 */
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation
{
    public class FoundationInstanceClearSystem : SystemBase
    {
        //No Zone = Zone transition underway, clear out all instances.
        protected override void OnUpdate()
        {
            // Both loops add or remove components, so they need WithStructuralChanges and run on
            // the main thread.
            Entities
                .WithAll<FoundationInstancesComponent>()
                .WithNone<CurrentZoneComponent>()
                .ForEach((Entity entity) =>
                {
                    EntityManager.RemoveComponent<FoundationInstancesComponent>(entity);
                }).WithStructuralChanges().Run();

            Entities
                .WithNone<FoundationInstancesComponent>()
                .WithAll<MapTerrainData, CurrentZoneComponent, MapSettingsComponent>()
                .ForEach((Entity entity, in MapSettingsComponent mapSettingsComponent) =>
                {
                    // The new array holds FoundationArraySize default entries. Adding
                    // UpdateFoundationDataComponent in the same step ensures every freshly created
                    // array is paired with that tag.
                    EntityManager.AddComponentObject(entity, new FoundationInstancesComponent
                    {
                        Value = new FoundationInstanceData[mapSettingsComponent.FoundationArraySize]
                    });
                    EntityManager.AddComponent<UpdateFoundationDataComponent>(entity);
                }).WithStructuralChanges().Run();
        }
    }
}
