/*
 * Finishes setting up NPC entities spawned from zone data. On each update, every entity with
 * BaseNPCComponent that still holds a CreatedZoneObjectComponent passes its position and rotation
 * to BaseNPCFactory. It then loses that component, so it is handled only once.
 */
using Oblelin.Localization.Zone;
using Unity.Entities;
using UnityEngine;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Visitor
{
    public partial class BaseNPCInitSystem : SystemBase
    {
        protected override void OnUpdate()
        {
            Entities
                .WithAll<BaseNPCComponent>()
                .WithStructuralChanges()
                .WithoutBurst()
                .ForEach((Entity entity, in CreatedZoneObjectComponent createdZoneObjectComponent) =>
                {
                    BaseNPCSpawnData spawnData = new BaseNPCSpawnData();

                    spawnData.Position = createdZoneObjectComponent.Position;
                    // The stored rotation is handed over as Euler angles in degrees.
                    spawnData.Rotation = createdZoneObjectComponent.Rotation.eulerAngles;

                    BaseNPCFactory.CreateBaseNPC(spawnData, entity);
                    EntityManager.RemoveComponent<CreatedZoneObjectComponent>(entity);
                }).Run();
        }
    }
}
