/*
 * Keeps each building's quality provider buffer in step with the auras around it. On each update,
 * a building carrying RecalculateQualityListComponent or SpawnedComponent has its buffer rebuilt
 * from matching auras. An aura matches when it is non-global, its radius reaches the building's
 * occupied tiles, and its kind fits the building's quality group. The flag is removed through a
 * command buffer. QualityCalculateComponent is added only when the rebuilt list differs from the
 * old one, so later quality work runs just when providers or their values change.
 */
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Engine.GeneralECS.Runtime.Common;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    /// <summary>
    /// Rebuilds each flagged or spawned building's list of non-global quality auras whose radius
    /// reaches its occupied tiles, and flags it for a quality update when the list changes.
    /// </summary>
    public class RecalculateQualityListSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Matches entities with AuraComponent plus at least one of the two quality aura kinds, so
        /// value-only auras are left out.
        /// </summary>
        private EntityQuery m_aurasQuery;

        protected override void OnCreate()
        {
            base.OnCreate();

            m_aurasQuery = GetEntityQuery(
                new EntityQueryDesc
                {
                    All = new[] { ComponentType.ReadOnly<AuraComponent>() },
                    Any = new[] { ComponentType.ReadOnly<QualityAuraComponent>(), ComponentType.ReadOnly<ActivityQualityComponent>() }
                });
        }


        /// <summary>
        /// Pairs each aura kind with the building group that accepts it and hands back the aura's
        /// value. QualityAuraComponent is checked first, so an aura carrying both kinds counts only
        /// as a general quality aura. An aura with neither yields false and a value of 0.
        /// </summary>
        private bool IsCompatible(Entity building, Entity aura, out float value)
        {
            if (EntityManager.HasComponent<QualityAuraComponent>(aura))
            {
                value = EntityManager.GetComponentData<QualityAuraComponent>(aura).Value;
                return EntityManager.HasComponent<GeneralQualityGroupComponent>(building);
            }

            if (EntityManager.HasComponent<ActivityQualityComponent>(aura))
            {
                value = EntityManager.GetComponentData<ActivityQualityComponent>(aura).Value;
                return EntityManager.HasComponent<ActivityQualityGroupComponent>(building);
            }

            value = 0;
            return false;
        }

        /// <summary>
        /// Compares element by element in order, so the same providers in another order count as a
        /// change. For example, previous [A 2, B 1] against current [A 2, B 1.5] returns true at
        /// the second element.
        /// </summary>
        private static bool HasProviderListChanged(NativeArray<QualityProviderBufferElement> previous,
            DynamicBuffer<QualityProviderBufferElement> current)
        {
            if (previous.Length != current.Length)
                return true;
            for (int i = 0; i < previous.Length; i++)
            {
                if (previous[i].Provider != current[i].Provider || previous[i].Value != current[i].Value)
                    return true;
            }
            return false;
        }

        protected override void OnUpdate()
        {
            // Structural changes cannot be made while iterating, so removals and additions are
            // queued here and played back after the loop.
            var ecb = new EntityCommandBuffer(Allocator.TempJob);
            var auras = m_aurasQuery.ToEntityArray(Allocator.TempJob);
            var auraDatas = GetComponentDataFromEntity<AuraComponent>(true);
            var auraTransforms = GetComponentDataFromEntity<Unity.Transforms.LocalToWorld>(true);
            
            Entities
                .WithAny<RecalculateQualityListComponent, SpawnedComponent>()
                .ForEach(
                    (Entity entity, DynamicBuffer<QualityProviderBufferElement> qualityProviderList,
                     in OccupiedTilesComponent occupiedTilesComponent) =>
                    {
                        var occupiedTiles = occupiedTilesComponent.OccupiedTiles;
                        var previousProviders = qualityProviderList.ToNativeArray(Allocator.Temp);
                        // The old list is copied before clearing so that any change in providers
                        // or values raises an update.
                        qualityProviderList.Clear();

                        for (int i = 0; i < auras.Length; i++)
                        {
                            var aura = auras[i];
                            var auraData = auraDatas[aura];
                            // Only non-global auras whose kind the building's group accepts go on
                            // to the reach test.
                            if (IsCompatible(entity, aura, out float value) && !auraData.IsGlobal)
                            {
                                float auraRadius = auraData.Radius;
                                float3 auraPosition = auraTransforms[aura].Position;
                                // The height is zeroed so the aura is tested from its ground
                                // position against the footprint.
                                auraPosition.y = 0;

                                float sqrAuraRadius = auraRadius * auraRadius;
                                if (Geometry.CircleRectIntersect(auraPosition, sqrAuraRadius, occupiedTiles))
                                {
                                    qualityProviderList.Add(new QualityProviderBufferElement
                                        {Value = value, Provider = aura});
                                }
                            }
                        }

                        ecb.RemoveComponent<RecalculateQualityListComponent>(entity);

                        if (HasProviderListChanged(previousProviders, qualityProviderList))
                        {
                            ecb.AddComponent<QualityCalculateComponent>(entity);
                        }
                        previousProviders.Dispose();
                    }).WithoutBurst().Run();

            // Pending work is finished before the aura array is released and the queued changes
            // are applied.
            CompleteDependency();
            auras.Dispose();
            
            ecb.Playback(EntityManager);
            ecb.Dispose();
        }
    }
}
