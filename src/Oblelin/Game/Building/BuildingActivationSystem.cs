/*
 * Runs inside BuildingActivationSystemGroup. After the base setup in OnCreate, it caches the group
 * instance that already exists in its own World.
 */
namespace Oblelin.Game.Building
{
    using Oblelin.Engine.GeneralECS.Common;
    using Unity.Entities;

    [UpdateInGroup(typeof(BuildingActivationSystemGroup))]
    public partial class BuildingActivationSystem: MainThreadSystemBase
    {
        private BuildingActivationSystemGroup m_activationSystemGroup;

        protected override void OnCreate()
        {
            base.OnCreate();

            m_activationSystemGroup = World.GetExistingSystem<BuildingActivationSystemGroup>();
        }
    }
}
