/*
 * Finds building entities that still hold a ConstructionSiteComponent after losing their
 * AssetReferenceComponent, and provides the cleanup for them. Because that component is system
 * state, it outlives the entity's other components until it is removed. CleanUp destroys the site
 * GameObject it references and removes the component, after which the entity can be fully
 * destroyed.
 */
using Oblelin.Engine.GeneralECS.Common;
using Engine.GeneralECS.Runtime.Common;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Building
{
    public partial class ConstructionSiteCleanUpSystem : MainThreadSystemBase
    {
        private EntityQuery m_query;

        public static EntityQuery InitializeQuery(ComponentSystemBase componentSystem)
        {
            EntityQueryDesc[] queryDescriptions = new EntityQueryDesc[1];
            EntityQueryDesc queryDescription = new EntityQueryDesc();
            queryDescriptions[0] = queryDescription;
            queryDescription.All = new ComponentType[] { ComponentType.ReadWrite<ConstructionSiteComponent>() };
            // Excluding AssetReferenceComponent limits the query to entities whose asset reference
            // is gone.
            queryDescription.None = new ComponentType[] { ComponentType.ReadWrite<AssetReferenceComponent>() };
            EntityQuery query = componentSystem.GetEntityQuery(queryDescriptions);
            return query;
        }

        protected override void OnCreate()
        {
            m_query = InitializeQuery(this);
        }

        private void CleanUp(Entity entity, ConstructionSiteComponent constructionSiteComponent)
        {
            Object.Destroy(constructionSiteComponent.Instance);
            EntityManager.RemoveComponent<ConstructionSiteComponent>(entity);
        }
    }
}
