/*
 * Turns building previews in quarter steps when the player presses the rotate inputs, and plays a
 * rotate sound on the linked GameObject. Previews that carry DisableRotationComponent are skipped.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Input;
using Oblelin.Game.General.Planning;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.General.Building
{
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    [UpdateAfter(typeof(FollowMousePositionSystem))]
    public class RotatePreviewSystem : SystemBase
    {
        /// <summary>
        /// Plays the sound only when the entity has a Unity instance and that instance is not null;
        /// otherwise the rotation still happens silently.
        /// </summary>
        void PostSoundEvent(Entity entity)
        {
            if (!EntityManager.HasComponent<UnityInstanceComponent>(entity)) return;
            
            var gameObject = EntityManager.GetComponentObject<UnityInstanceComponent>(entity).Instance;
            if (gameObject == null) return;
            
            BasePlanningConfig.Instance.BuildingRotateSound.Post(gameObject);
        }

        protected override void OnUpdate()
        {
            Entities
                .WithNone<DisableRotationComponent>()
                .WithAll<BuildingPreviewComponent>()
                .ForEach((Entity entity, ref Rotation rotation) =>
                {
                    if (InputManager.BasePlanning.RotateClockwise.triggered)
                    {
                        PostSoundEvent(entity);
                        // Multiplying on the right turns by 90 degrees about the preview's own Y
                        // axis, so four presses bring it back to its starting facing.
                        rotation.Value = math.mul(rotation.Value, quaternion.RotateY(math.PI / 2));
                    }

                    // Both checks are separate ifs: if both inputs fire in one frame, the turns
                    // cancel out and the sound is posted twice.
                    if (InputManager.BasePlanning.RotateCounterClockwise.triggered)
                    {
                        PostSoundEvent(entity);
                        rotation.Value = math.mul(rotation.Value, quaternion.RotateY(-math.PI / 2));
                    }
                }).WithoutBurst().Run();
        }
    }
}
