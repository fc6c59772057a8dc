/*
 * Clears preview auras once nothing asks for them. Whenever no entity carries
 * ShowPreviewAuraComponent, every entity with PreviewAuraComponent has a removal event dispatched.
 * Its aura removal is then queued in a command buffer, which is played back at the end of the
 * update. The system updates only while at least one aura exists.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;
using Entity = Unity.Entities.Entity;

namespace Oblelin.Game.BaseCamp
{
    public class DiscardPreviewAuraSystem : SystemBase
    {
        private EntityQuery m_auraQuery;

        private EntityQuery m_showPreviewAuraQuery;

        protected override void OnCreate()
        {
            base.OnCreate();

            m_auraQuery = GetEntityQuery(new EntityQueryDesc()
            {
                All = new ComponentType[] { ComponentType.ReadOnly<PreviewAuraComponent>() }
            });

            m_showPreviewAuraQuery = GetEntityQuery(new EntityQueryDesc()
            {
                All = new ComponentType[] { ComponentType.ReadOnly<ShowPreviewAuraComponent>() }
            });

            RequireForUpdate(m_auraQuery);
        }

        protected override void OnUpdate()
        {
            // A single ShowPreviewAuraComponent anywhere keeps every aura alive.
            if (!m_showPreviewAuraQuery.IsEmpty)
                return;

            // The buffer's memory comes from the world's per-update allocator, so it is not
            // disposed here.
            var ecb = new EntityCommandBuffer(World.UpdateAllocator.ToAllocator);

            Entities
            .WithAll<PreviewAuraComponent>()
            .WithStructuralChanges()
            .WithoutBurst()
            .ForEach((Entity entity) =>
            {
                // Removal is deferred until playback, so listeners still see the entity with its
                // aura component intact.
                EventBus.Dispatch(PreviewAuraEvents.PREVIEW_AURA_REMOVED, entity);

                PreviewAuraHelper.RemoveComponent(entity, ecb);
            })
            .Run();

            ecb.Playback(EntityManager);
        }
    }
}
