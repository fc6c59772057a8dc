/*
 * Action that makes one visitor leave. It queries entities with a visitor tag whose shared
 * ConfigComponent equals the configured VisitorConfig. If any match, it dispatches the LEAVE event
 * for the first one with a temporary command buffer, then plays that buffer back into the entity
 * manager.
 */
using Game.General.Scripts.Action;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Collections;
using Unity.Entities;

using Oblelin.Engine.Events;
using Engine.GeneralECS.Runtime.Common;
using UnityEngine;

namespace Game.General.Scripts.Action
{
    [CreateAssetMenu(menuName = "Oblelin/Config/Actions/BaseNpcDespawnActionConfig")]
    public class BaseNpcDespawnActionConfig : ActionConfig
    {
        [SerializeField] private VisitorConfig m_config;

        public override void ExecuteAction()
        {
            EntityManager entityManager = ECS.EntityManager;
            EntityQuery entityQuery = entityManager.CreateEntityQuery(new EntityQueryDesc
            {
                All = new[]
                {
                    ComponentType.ReadOnly<VisitorTagComponent>(),
                    ComponentType.ReadOnly<ConfigComponent>()
                },
            });
            EntityQuery query = entityQuery;
            // The shared component filter narrows the query to visitors created from m_config
            // only.
            query.SetSharedComponentFilter(new ConfigComponent{Value = m_config});
            
            // With no matching visitor the action does nothing.
            if (query.CalculateEntityCount() == 0)
            {
                return;
            }
            
            // The entity array is temporary and is disposed in the finally block even if dispatch
            // throws.
            NativeArray<Entity> tempArray = query.ToEntityArray(Allocator.Temp);
            try
            {
                EntityCommandBuffer buffer = new EntityCommandBuffer(Allocator.Temp);
                
                // Only the first matching entity, at index 0, is sent LEAVE; any other matches
                // stay. Listeners record changes into the buffer, and those changes reach the
                // world only at Playback.
                EventBus.Dispatch(VisitorEvents.LEAVE,
                    (tempArray[0], buffer));
                buffer.Playback(ECS.EntityManager);
                buffer.Dispose();
            }
            finally
            {
                tempArray.Dispose();
            }
        }
    }
}
