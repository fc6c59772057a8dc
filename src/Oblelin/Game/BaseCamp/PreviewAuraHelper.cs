/*
 * Static helpers for preview auras: building an entity query mask and highlight type from an
 * AuraConfig, and managing one shared entity that carries ShowPreviewAuraComponent. The shared
 * entity is cached in a static field, created lazily, destroyed on request, and forgotten on
 * CLEAR_GAME. Removal helpers take an EntityCommandBuffer, so their structural changes happen when
 * the caller plays it back.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Assertions;

namespace Oblelin.Game.BaseCamp
{
    public static class PreviewAuraHelper
    {
        /// <summary>
        /// Cache of the single show-preview entity; Entity.Null means it has not been created since
        /// the last clear or removal.
        /// </summary>
        private static Entity m_showPreviewAuraEntity = Entity.Null;

        /// <summary>
        /// Registers the CLEAR_GAME listener once when the runtime loads, with no scene object
        /// required.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void Setup()
        {

            EventBus.AddListener(GameEvents.CLEAR_GAME, OnClearGame);
        }

        private static void OnClearGame()
        {
            // Only forgets the cached handle without destroying it, so the next
            // CreateShowPreviewAuraIfNotExist makes a new entity.
            m_showPreviewAuraEntity = Entity.Null;
        }

        /// <summary>
        /// Branches are tried in order and the first matching aura component wins. For value and
        /// quality auras, Value above 0 gives Positive, and 0 or below gives Negative; for example,
        /// -0.5 or 0 gives Negative. A config with none of the four components throws
        /// InvalidOperationException.
        /// </summary>
        public static void CreateMask(AuraConfig auraConfig, out EntityQueryMask entityMask, out HighlightType highlightType)
        {
            if (auraConfig.HasComponentData<ActivityAuraComponent>())
            {
                var query = ECS.GetEntityQuery(
                    new EntityQueryDesc
                    {
                        All = new ComponentType[]
                        {
                            ComponentType.ReadOnly<ActivityComponent>()
                        }
                    });

                // Activity auras are always Positive, whatever their settings.
                highlightType = HighlightType.Positive;

                entityMask = query.GetEntityQueryMask();
            }
            else if (auraConfig.TryGetComponentData(out ValueAuraComponent valueAuraComponent))
            {
                var query = ECS.GetEntityQuery(
                    new EntityQueryDesc
                    {
                        All = new ComponentType[]
                        {
                            ComponentType.ReadOnly<BasePlanning.AccumulatedValueComponent>()
                        }
                    });

                highlightType = valueAuraComponent.Value > 0f ? HighlightType.Positive : HighlightType.Negative;

                entityMask = query.GetEntityQueryMask();
            }
            else if (auraConfig.TryGetComponentData(out QualityAuraComponent qualityAuraComponent))
            {
                var query = ECS.GetEntityQuery(
                    new EntityQueryDesc
                    {
                        All = new ComponentType[]
                        {
                            ComponentType.ReadOnly<QualityProviderBufferElement>(),
                            ComponentType.ReadOnly<GeneralQualityGroupComponent>()
                        }
                    });

                highlightType = qualityAuraComponent.Value > 0f ? HighlightType.Positive : HighlightType.Negative;

                entityMask = query.GetEntityQueryMask();
            }
            else if (auraConfig.TryGetComponentData(out ActivityQualityComponent activnessQualityComponent))
            {
                var query = ECS.GetEntityQuery(
                    new EntityQueryDesc
                    {
                        All = new ComponentType[]
                        {
                            ComponentType.ReadOnly<QualityProviderBufferElement>(),
                            ComponentType.ReadOnly<ActivityQualityGroupComponent>()
                        }
                    });

                highlightType = activnessQualityComponent.Value > 0f ? HighlightType.Positive : HighlightType.Negative;

                entityMask = query.GetEntityQueryMask();
            }
            else
            {
                throw new System.InvalidOperationException("Failed to create preview Aura for '" + auraConfig.name + "'. Aura specialization component was not found or not supported");
            }
        }

        /// <summary>
        /// Idempotent while the cache is set: repeated calls reuse the same entity instead of
        /// creating duplicates.
        /// </summary>
        public static void CreateShowPreviewAuraIfNotExist()
        {
            if (m_showPreviewAuraEntity == Entity.Null)
            {
                m_showPreviewAuraEntity = ECS.EntityManager.CreateEntity();
                ECS.Add<ShowPreviewAuraComponent>(m_showPreviewAuraEntity);

                Assert.IsTrue(ECS.Exists(m_showPreviewAuraEntity));
            }
        }

        public static void RemoveShowPreviewAura()
        {
            ECS.EntityManager.DestroyEntity(m_showPreviewAuraEntity);
            m_showPreviewAuraEntity = Entity.Null;
        }

        public static bool HasShowPreviewAura()
        {
            // Checks the world rather than the cached field, so it reports false if the entity was
            // destroyed elsewhere.
            return ECS.Exists(m_showPreviewAuraEntity);
        }

        /// <summary>
        /// PreviewAuraComponent removal is always queued; ShowRadiusPreviewAuraComponent removal is
        /// queued only if the entity has it at call time, as seen before any pending buffer
        /// commands run.
        /// </summary>
        public static void RemoveComponent(Entity entity, EntityCommandBuffer ecb)
        {
            ecb.RemoveComponent<PreviewAuraComponent>(entity);
            if (ECS.Has<ShowRadiusPreviewAuraComponent>(entity))
            {
                ecb.RemoveComponent<ShowRadiusPreviewAuraComponent>(entity);
            }
        }
    }
}
