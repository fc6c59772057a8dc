/*
 * Moves each spawned aura GameObject along with its entity on the main thread every update,
 * copying the entity's world X and Z while pinning Y to a fixed height, and skipping entities
 * whose instance is null or destroyed.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public class PreviewAuraInstancePositionSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Same height PreviewAuraInstanceSystem uses when spawning, so following the entity never
        /// shifts the aura vertically.
        /// </summary>
        const float AURA_Y_POSITION = 0.52f;

        protected override void OnUpdate()
        {
            Entities
                .ForEach((PreviewAuraInstanceComponent instanceComponent, in LocalToWorld trs) =>
                {
                    GameObject instanceGameObject = instanceComponent.Instance;
                    // Unity's == also reports a destroyed GameObject as null, so an instance
                    // destroyed elsewhere is skipped rather than throwing.
                    if (instanceGameObject == null)
                    {
                        return;
                    }
                    
                    float3 pos = trs.Position;
                    // An entity at (3, 1.5, -2) puts its aura at (3, 0.52, -2).
                    Vector3 position = new Vector3(pos.x, AURA_Y_POSITION, pos.z);
                    instanceGameObject.transform.position = position;
                })
                .WithoutBurst()
                .Run();
        }
    }
    
}
