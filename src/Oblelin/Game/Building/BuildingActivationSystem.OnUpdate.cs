namespace Oblelin.Game.Building
{
    using Oblelin.Engine.GeneralECS.Common;
    using Oblelin.Game.BaseCamp;
    using Unity.Entities;

    public partial class BuildingActivationSystem
    {
        /// <summary>
        /// A building counts as usable while it is connected to the HQ: one that became connected
        /// is activated, one that became disconnected is deactivated, each once per change.
        /// </summary>
        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            Entities
                .WithAll<ConnectedBuildingComponent>()
                .WithNone<BuildingActiveComponent>()
                .WithoutBurst()
                .ForEach((Entity entity, ref DynamicBuffer<ChildEntityGroup> children) =>
                {
                    m_activationSystemGroup.ActivateBuilding(ecb, entity, ref children);
                }).Run();

            Entities
                .WithAll<DisconnectedBuildingComponent>()
                .WithNone<BuildingInactiveComponent>()
                .WithoutBurst()
                .ForEach((Entity entity, ref DynamicBuffer<ChildEntityGroup> children) =>
                {
                    m_activationSystemGroup.DeactivateBuilding(ecb, entity, ref children);
                }).Run();
        }
    }
}
