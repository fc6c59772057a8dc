/*
 * Links an add-on's GameObject to its entity and answers questions about it by reading the entity
 * on each access: its parent building, config, active state and the building's interaction
 * context. Init must be called first, since every property reads the stored entity and manager.
 * Init then announces the controller through ADDON_INSTANTIATED.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Game.Building.Interactions;
using Game.General.Scripts.New_Interactions;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn
{
    public class BuildingAddOnController : MonoBehaviour,
                                           IEntityRefHandler
    {
        private Entity                      m_entity;
        private EntityManager               m_entityManager;
        
        public Entity                       Entity          => m_entity;
        /// <summary>
        /// Read from the Parent component on every access, so it follows the entity's current
        /// parent.
        /// </summary>
        public Entity                       Parent          => m_entityManager.GetComponentData<Parent>(m_entity).Value;
        public BuildingAddOnConfig          Config          => ECS.GetConfig<BuildingAddOnConfig>(m_entity);
        public bool                         IsBuildingActive=> m_entityManager.HasComponent<BuildingActiveComponent>(m_entity);

        public bool                         HasInteractionContext       => m_entityManager.HasComponent<InteractionContextController>(Parent);
        /// <summary>
        /// Interaction is delegated to the parent building's controller rather than handled by the
        /// add-on itself.
        /// </summary>
        public IInteractionContextProvider  InteractionContextProvider  => m_entityManager.GetComponentObject<BuildingController>(Parent);

        public void Init(EntityManager entityManager, Entity entity)
        {
            m_entity = entity;
            m_entityManager = entityManager;
            
            // Dispatched after both fields are set, so listeners can use the properties at once.
            EventBus.Dispatch(BuildingEvents.ADDON_INSTANTIATED, this);
        }
        
        
    }
}
