/*
 * Keeps a radius preview on the aura that belongs to whichever building is hovered. Each update
 * reads the hovered entity, picks one aura among that building's direct children, and compares it
 * with the aura remembered in m_currentAura. On a change, the old aura's preview is removed and an
 * event is dispatched. The new aura then gets PreviewAuraComponent and
 * ShowRadiusPreviewAuraComponent through the command buffer, while global auras get no preview.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Engine.GeneralECS.Runtime.Common;
using Unity.Collections;
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.BaseCamp
{
    public class BuildingHoverAuraSystem
        : Engine.GeneralECS.Common.MainThreadSystemBase
    {
        /// <summary>
        /// The aura whose preview this system last set up, or Entity.Null. AddPreviewAura writes to
        /// this field, so it must already equal the aura being previewed.
        /// </summary>
        private Entity m_currentAura;
        private EntityQuery m_buildingHoverQuery;

        protected override void OnCreate()
        {
            base.OnCreate();

            m_buildingHoverQuery = GetEntityQuery(ComponentType.ReadOnly<BuildingHoverComponent>());
            RequireForUpdate(m_buildingHoverQuery);
            
            m_currentAura = Entity.Null;
        }

        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            // The hovered entity comes from whichever BuildingHoverComponent GetFirst returns.
            // Entity.Null yields no aura and clears any existing preview.
            Entity hoveredEntity = m_buildingHoverQuery.GetFirst<BuildingHoverComponent>().Current;
            Entity auraEntity = GetAuraEntity(hoveredEntity);

            if (m_currentAura == auraEntity)
            {
                // If the current aura was not processed, add the display components
                if (auraEntity != Entity.Null && !EntityManager.HasComponent<PreviewAuraComponent>(auraEntity))
                {
                    // A global aura never receives PreviewAuraComponent, so while one stays
                    // hovered this branch runs every frame and AddPreviewAura returns early.
                    AddPreviewAura(auraEntity, ref ecb);
                }

                return;
            }

            if (m_currentAura != Entity.Null)
            {
                PreviewAuraHelper.RemoveComponent(m_currentAura, ecb);
                
                // Always trigger the disable and re calculate
                Engine.Events.EventBus.Dispatch(PreviewAuraEvents.PREVIEW_AURA_REMOVED, m_currentAura);
            }

            // Assigned before AddPreviewAura is called, because that method adds the preview to
            // m_currentAura rather than to its argument.
            m_currentAura = auraEntity;

            if (auraEntity != Entity.Null)
            {
                AddPreviewAura(auraEntity, ref ecb);
            }
        }

        private void AddPreviewAura(Entity auraEntity, ref EntityCommandBuffer ecb)
        {
            var auraComponent = EntityManager.GetComponentData<AuraComponent>(auraEntity);
            
            // Global auras get no radius preview, and neither component is added to them.
            if (auraComponent.IsGlobal)
            {
                return;
            }

            ConfigComponent configComponent = EntityManager.GetSharedComponentData<ConfigComponent>(auraEntity);
            
            PreviewAuraHelper.CreateMask(
                (AuraConfig)configComponent,
                out var mask,
                out var highlightType);

            ecb.AddComponent(m_currentAura, new PreviewAuraComponent
            {
                EntityMask = mask, 
                HighlightType = highlightType,
                Radius = auraComponent.Radius,
                ApplyOnlyToHoverBuilding = false,
                ShowArrows = false
            });

            ecb.AddComponent<ShowRadiusPreviewAuraComponent>(auraEntity);
        }

        /// <summary>
        /// Orders candidate auras so the preferred one comes first: entities with AuraComponent
        /// before those without, local auras before global ones, and then one with
        /// ActivityAuraComponent ahead of one without. Example: a global aura G, a local aura L and
        /// a local activity aura A sort as A, L, G.
        /// </summary>
        private struct AuraComparer
            : IComparer<Entity>
        {
            private readonly EntityManager m_em;

            public AuraComparer(EntityManager entityManager)
            {
                m_em = entityManager;
            }

            public int Compare(Entity x, Entity y)
            {
                bool isAuraX = m_em.HasComponent<AuraComponent>(x);
                bool isAuraY = m_em.HasComponent<AuraComponent>(y);

                if (isAuraX && !isAuraY)
                {
                    return -1;
                }
                else if (isAuraY && !isAuraX)
                {
                    return 1;
                }

                if (!isAuraY && !isAuraX)
                {
                    return 0;
                }
                
                AuraComponent xAura = m_em.GetComponentData<AuraComponent>(x); 
                AuraComponent yAura = m_em.GetComponentData<AuraComponent>(y);

                if (xAura.IsGlobal && !yAura.IsGlobal)
                {
                    return 1;
                }
                
                if (!xAura.IsGlobal && yAura.IsGlobal)
                {
                    return -1;
                }
                
                if (m_em.HasComponent<ActivityAuraComponent>(x))
                {
                    return -1;
                }
                
                if (m_em.HasComponent<ActivityAuraComponent>(y))
                {
                    return 1;
                }

                return 0;
            }
        }
        
        private Entity GetAuraEntity(Entity buildingEntity)
        {
            if (buildingEntity == Entity.Null)
            {
                return Entity.Null;
            }

            // The list is allocated by GetAuraInChildren and disposed by using when this method
            // returns; only the chosen entity leaves the method.
            using var childAuras = GetAuraInChildren(buildingEntity);

            if (childAuras.Length == 0)
            {
                return Entity.Null;
            }

            childAuras.Sort(new AuraComparer(EntityManager));

            return childAuras[0];
        }

        /// <summary>
        /// Collects only direct children that carry AuraComponent, not deeper descendants, and
        /// returns an empty list for a building without a Child buffer. The caller owns the TempJob
        /// allocation and must dispose it.
        /// </summary>
        private NativeList<Entity> GetAuraInChildren(Entity building)
        {
            var result = new NativeList<Entity>(Allocator.TempJob);

            // If it is a building without children
            if (!EntityManager.HasComponent<Child>(building))
            {
                return result;
            }

            var children = EntityManager.GetBuffer<Child>(building);
            
            for (int i = 0; i < children.Length; i++)
            {
                var childEntity = children[i].Value;
                
                if (EntityManager.HasComponent<AuraComponent>(childEntity))
                {
                    result.Add(childEntity);
                }
            }

            return result;
        }
    }
}
