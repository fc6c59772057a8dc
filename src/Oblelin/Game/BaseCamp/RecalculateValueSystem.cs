/*
 * Recomputes each flagged or spawned building's accumulated value. The total is its own
 * ValueComponent value, or 0 without one, plus the value of every non-global value aura whose
 * radius reaches its occupied tiles. Each contributing aura is recorded with its value in the
 * building's provider buffer. The total is shown on the instance's HappinessValueDebug when one is
 * present. The recalculate flag is queued for removal and applied after the loop.
 */
using Unity.Entities;
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.BasePlanning;
using Oblelin.Game.Building;
using Engine.GeneralECS.Runtime.Common;
using Unity.Mathematics;
using Unity.Collections;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public class RecalculateValueSystem : MainThreadSystemBase 
    {
        protected override void OnUpdate()
        {
            var ecb = new EntityCommandBuffer(Allocator.TempJob);
            var auras = GetEntityQuery(ComponentType.ReadOnly<AuraComponent>(), ComponentType.ReadOnly<ValueAuraComponent>())
                .ToEntityArray(Allocator.TempJob);
            var auraDatas = GetComponentDataFromEntity<AuraComponent>(true);
            var auraTransforms = GetComponentDataFromEntity<Unity.Transforms.LocalToWorld>(true);
            
            Entities
                .WithAny<RecalculateValueComponent, SpawnedComponent>()
                .ForEach((Entity entity, UnityInstanceComponent prefabInstanceComponent, ref AccumulatedValueComponent accumulatedValueComponent,
                    in OccupiedTilesComponent occupiedTilesComponent) =>
            {
                // The total starts from the building's own value. For example, a base of 5 with
                // two reaching auras worth 2 and 3 ends at 10.
                accumulatedValueComponent.Value = 0;
                if (EntityManager.HasComponent<ValueComponent>(entity))
                {
                    accumulatedValueComponent.Value = EntityManager.GetComponentData<ValueComponent>(entity).Value;
                }

                // The provider list is cleared and refilled in the same pass that sums the total,
                // so both come from the same set of auras.
                var accumulatedValueProviders =
                    EntityManager.GetOrCreateBuffer<AccumulatedValueProviderData>(entity, ecb);
                accumulatedValueProviders.Clear();

                var okkupiedTiles = occupiedTilesComponent.OccupiedTiles;

                for (int i = 0; i < auras.Length; i++)
                {
                    var aura = auras[i];
                    var auraData = auraDatas[aura];
                    // Global auras are skipped here, so they enter neither the total nor the
                    // provider list.
                    if (auraData.IsGlobal)
                    {
                        continue;
                    }
                    
                    float auraRadius = auraData.Radius;
                    float3 auraPosition = auraTransforms[aura].Position;
                    auraPosition.y = 0;

                    float sqrAuraRadius = auraRadius * auraRadius;
                    if (Geometry.CircleRectIntersect(auraPosition, sqrAuraRadius, okkupiedTiles))
                    {
                        // The aura query requires ValueAuraComponent, so this read finds the
                        // component on each aura in the array.
                        var value = EntityManager.GetComponentData<ValueAuraComponent>(aura).Value;
                        accumulatedValueComponent.Value += value;
                        accumulatedValueProviders.Add(new AccumulatedValueProviderData
                        {
                            Provider = aura,
                            Value = value
                        });
                    }
                }
                
                var happinessDebug = EntityManager.GetComponentData<UnityInstanceComponent>(entity).Instance
                    .GetComponent<HappinessValueDebug>();
                if (happinessDebug != null)
                {
                    happinessDebug.SetHappiness(accumulatedValueComponent.Value);
                }

                // Unlike the quality list, no change check is made here; the flag is removed after
                // every recalculation.
                ecb.RemoveComponent<RecalculateValueComponent>(entity);
            }).WithoutBurst().Run();
            
            CompleteDependency();
            auras.Dispose();
            
            ecb.Playback(EntityManager);
            ecb.Dispose();
        }
    }
}
