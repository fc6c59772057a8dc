using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.ZoneManagement
{
    public partial class DestroyOnZoneUnloadSystem
    {
        /// <summary>
        /// Each entity marked as leaving its zone takes the zone's destroy-on-unload entities
        /// with it.
        /// </summary>
        protected override void OnUpdate()
        {
            Entities
                .WithAll<PrevZoneComponent>()
                .WithStructuralChanges()
                .WithoutBurst()
                .ForEach((Entity entity, in ZoneComponent zone) =>
                {
                    OnEntityExit(entity, in zone);
                }).Run();
        }
    }
}
