/*
 * Runs last within the simulation group and offers helpers that queue component additions on a
 * command buffer, so nothing changes until the buffer plays back.
 */
namespace Oblelin.Game.Building
{
    using Game.BaseCamp;
    using Game.Energy;
    using Oblelin.Engine.GeneralECS.Common;
    using Unity.Entities;

    [UpdateInGroup(typeof(SimulationSystemGroup), OrderLast = true)]
    public class BuildingActivationSystemGroup : ComponentSystemGroup
    {
        /// <summary>
        /// Tags the building with the active and dispatch-active components, and each entry in its
        /// child buffer with the active component only. An empty buffer tags just the building.
        /// </summary>
        public void ActivateBuilding(EntityCommandBuffer ecb,Entity building, ref DynamicBuffer<ChildEntityGroup> children)
        {
            ecb.AddComponent<BuildingActiveComponent>(building);
            ecb.AddComponent<DispatchActiveComponent>(building);

            var count = children.Length;
            for (int i = 0; i < count; i++)
            {
                var child = children[i];

                ecb.AddComponent<BuildingActiveComponent>(child);
            }
        }

        /// <summary>
        /// Mirrors ActivateBuilding, using the inactive components instead.
        /// </summary>
        public void DeactivateBuilding(EntityCommandBuffer ecb,Entity building, ref DynamicBuffer<ChildEntityGroup> children)
        {
            ecb.AddComponent<BuildingInactiveComponent>(building);
            ecb.AddComponent<DispatchInactiveComponent>(building);

            var count = children.Length;
            for (int i = 0; i < count; i++)
            {
                var child = children[i];

                ecb.AddComponent<BuildingInactiveComponent>(child);
            }
        }
    }
}
