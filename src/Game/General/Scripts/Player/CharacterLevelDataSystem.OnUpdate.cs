using Oblelin.Engine.GeneralECS.Common;
using Game.Outposts.Scripts.Visitors.VisitorGenerator;
using Unity.Entities;

namespace Game.General.Scripts.Player
{
    public partial class CharacterLevelDataSystem
    {
        /// <summary>
        /// Applies every pending stat update on the main thread; each handled request is removed.
        /// </summary>
        protected override void OnUpdate()
        {
            Entities
                .WithStructuralChanges()
                .WithoutBurst()
                .ForEach((Entity entity, UnityInstanceComponent instanceComponent, in UpdateStatsComponent updateStatsComponent) =>
                {
                    OnEmployeeLevelUp(entity, instanceComponent, in updateStatsComponent);
                }).Run();
        }
    }
}
