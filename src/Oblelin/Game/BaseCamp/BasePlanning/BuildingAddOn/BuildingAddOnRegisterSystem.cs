/*
 * Announces each newly spawned add-on to its parent building. Every update it visits add-ons still
 * tagged for registration that have a parent and a Unity instance. If the parent has no Unity
 * instance yet, the add-on is skipped and tried again on a later update. Otherwise REGISTER_ADDON
 * is dispatched in the context of the parent's instance with the add-on's instance, and the tag is
 * removed.
 */
using Oblelin.Game.Building;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn
{
    public class BuildingAddOnRegisterSystem : MainThreadSystemBase
    {
        protected override void OnUpdate(EntityCommandBuffer ecb)
        {

            Entities.WithAll<BuildingAddOnRegisterComponent>()
                    .ForEach((Entity entity, in Parent parent, in UnityInstanceComponent instanceComponent) =>
                    {
                        Entity parentEntity = parent.Value;
                        if (! EntityManager.HasComponent<UnityInstanceComponent>(parentEntity))
                        {
                            return;
                        }
                        EventBus.WithContext(EntityManager.GetComponentData<UnityInstanceComponent>(parentEntity).Instance).Dispatch(BuildingEvents.REGISTER_ADDON, instanceComponent.Instance);
                        // Removing the tag ends registration for this add-on; the removal is
                        // queued on the command buffer rather than made during the iteration.
                        ecb.RemoveComponent<BuildingAddOnRegisterComponent>(entity);
                    })
                    .WithStructuralChanges()
                    .Run();
        }
    }
}
