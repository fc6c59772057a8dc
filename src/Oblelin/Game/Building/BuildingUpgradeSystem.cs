using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;
using Unity.Entities;

namespace Oblelin.Game.Building
{
    
    /// <summary>
    /// This system is a part of building level upgrades stage
    /// It makes all actions that need to Upgrade the Building entity
    /// </summary>
    public class BuildingUpgradeSystem : SystemBase
    {
        
        protected override void OnUpdate()
        {
            // Each frame a request is present raises the level by exactly one, and the request is
            // consumed in the same pass.
            Entities
                .WithAll<BuildingUpgradeComponent>()
                .ForEach((Entity entity, ref LevelComponent levelComponent) =>
                {
                    levelComponent.Level++;
                    EntityManager.RemoveComponent<BuildingUpgradeComponent>(entity);
                })
                .WithStructuralChanges()
                .Run();
        }
    }
}
