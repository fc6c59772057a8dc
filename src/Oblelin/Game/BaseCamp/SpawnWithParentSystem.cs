using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.BaseCamp
{
    /// <summary>
    /// Queues an entity marked to spawn with its parent (a building's add-on, an exterior module)
    /// for the spawn system once its parent has its object, whether the parent was just built or
    /// spawned with its zone.
    /// </summary>
    [UpdateBefore(typeof(SpawnSystem))]
    public class SpawnWithParentSystem : MainThreadSystemBase
    {
        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            Entities.WithAll<SpawnWithParentComponent>()
                    .WithNone<UnityInstanceComponent, SpawnComponent, SpawningComponent>()
                    .ForEach((Entity entity, in Parent parent) =>
                    {
                        if (EntityManager.HasComponent<UnityInstanceComponent>(parent.Value))
                        {
                            ecb.AddComponent<SpawnComponent>(entity);
                        }
                    })
                    .WithoutBurst()
                    .Run();
        }
    }
}
