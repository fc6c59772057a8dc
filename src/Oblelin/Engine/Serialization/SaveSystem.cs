/*
 * Turns save request entities into saves during the presentation group: each update takes one
 * entity with a SaveGameComponent, starts SaveManager.Save for its path, and destroys the entity.
 */
using System;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using Oblelin.Game.SaveLoad;

namespace Oblelin.Engine.Serialization
{
    [UpdateInGroup(typeof(PresentationSystemGroup))]
    public partial class SaveSystem : SystemBase
    {
        private EntityQuery m_query;
        
        protected override void OnCreate()
        {
            base.OnCreate();
            
            m_query = GetEntityQuery(ComponentType.ReadOnly<SaveGameComponent>());
            // OnUpdate runs only while at least one request entity exists.
            RequireForUpdate(m_query);
        }

        protected override void OnUpdate()
        {
            using var entities = m_query.ToEntityArray(Allocator.TempJob);
            
            if (entities.Length <= 0)
            {
                return;
            }

            // Only the first request is handled per update; any others wait for later updates.
            var entity = entities[0];
            var component = EntityManager.GetComponentData<SaveGameComponent>(entity);
            string filepath = component.FilePath.ToString();

            TaskExtensions.UnityDebugCatch<Exception>(Singleton<SaveManager>.Instance.Save(filepath, false));
            
            EntityManager.DestroyEntity(entity);
        }
    }
}
