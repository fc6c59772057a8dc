/*
 * Mirrors a building entity's state into a BuildingOperationExample on this object or a child.
 * IsOperational follows whether the entity has BuildingActiveComponent, and IsNight follows
 * whether the current phase is Evening. Both values refresh on enable, on this object's activation
 * and deactivation events, on the global phase-change and next-day events, and when Init binds the
 * entity.
 */
namespace Oblelin.Game.Building
{
    using Oblelin.Engine.Events;
    using Oblelin.Engine.GeneralECS.Common;
    using Oblelin.Game.Phase;
    using Unity.Entities;
    using UnityEngine;

    public class EnergyBankAnimationController : MonoBehaviour, IEntityRefHandler
    {
        private BuildingOperationExample m_buildingOperationExample;
        private Entity                   m_entity;

        private void Awake()
        {
            // May be null when no such component exists; both handlers then return early.
            m_buildingOperationExample = GetComponentInChildren<BuildingOperationExample>();
        }
        private void OnEnable()
        {
            EventBus.WithContext(gameObject).AddListener(BuildingEvents.ON_BUILDING_ACTIVATED,   OnActiveChanged);
            EventBus.WithContext(gameObject).AddListener(BuildingEvents.ON_BUILDING_DEACTIVATED, OnActiveChanged);
            
            EventBus.AddListener(PhaseEvents.CHANGE_PHASE, OnPhaseChanged);
            EventBus.AddListener(PhaseEvents.NEXT_DAY,     OnPhaseChanged);
            
            // Runs before Init can have set m_entity, which still holds the default Entity here.
            // Init repeats the check once the entity is bound.
            OnActiveChanged();
            OnPhaseChanged();
        }

        private void OnPhaseChanged()
        {
            if(m_buildingOperationExample == null) return;
            
            // Only Evening counts as night; every other phase sets false.
            m_buildingOperationExample.IsNight = ECS.GetExistingSystem<PhaseSystem>().CurrentPhase == DayPhase.Evening;
        }

        private void OnActiveChanged()
        {
            if(m_buildingOperationExample == null) return;
            
            m_buildingOperationExample.IsOperational = ECS.Has<BuildingActiveComponent>(m_entity);
        }

        private void OnDisable()
        {
            EventBus.WithContext(gameObject).RemoveListener(BuildingEvents.ON_BUILDING_ACTIVATED, OnActiveChanged);
            EventBus.WithContext(gameObject).RemoveListener(BuildingEvents.ON_BUILDING_DEACTIVATED, OnActiveChanged);
            
            EventBus.RemoveListener(PhaseEvents.CHANGE_PHASE, OnPhaseChanged);
            EventBus.RemoveListener(PhaseEvents.NEXT_DAY,     OnPhaseChanged);
        }

        public void Init(EntityManager        entityManager,
                         Entity               entity)
        {
            m_entity = entity;
            OnActiveChanged();
        }
    }
}
