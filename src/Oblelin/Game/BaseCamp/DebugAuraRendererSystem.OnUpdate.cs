/*
 * Every update, on the main thread, passes each entity that has a debug aura material, an aura and
 * a world transform to the per-entity OnUpdate overload.
 */
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.BaseCamp
{
    public partial class DebugAuraRendererSystem
    {
        protected override void OnUpdate()
        {
            Entities
                .WithoutBurst()
                .ForEach((Entity entity, DebugAuraMaterialComponent debugAuraMaterialComponent, in AuraComponent auraComponent, in LocalToWorld localToWorld) =>
                {
                    OnUpdate(entity, debugAuraMaterialComponent, in auraComponent, in localToWorld);
                }).Run();
        }
    }
}
