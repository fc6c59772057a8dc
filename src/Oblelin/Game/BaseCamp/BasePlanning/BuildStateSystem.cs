/*
 * Creates one entity carrying a BuildStateComponent when the system is created; the update does
 * nothing, so that entity only holds the state.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.BasePlanning
{
    public class BuildStateSystem : SystemBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            Entity entity = EntityManager.CreateEntity();
            EntityManager.AddComponent<BuildStateComponent>(entity);
        }
        
        protected override void OnUpdate()
        {
        }
    }
}
