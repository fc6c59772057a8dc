/*
 * Switches a building's child operation components on or off as game conditions change. Subclasses
 * decide whether the building should be active in CheckActiveState, which runs in Start, in Init
 * and on every global NEXT_DAY or CHANGE_PHASE event, and apply the result through SetState.
 * SetState flips IsOperational on each child operation whose type overlaps the serialized mask.
 * The activation and deactivation building events are heard only in this gameObject's context.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Phase;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Building
{
    public abstract class BaseBuildingAnimationController : MonoBehaviour, IEntityRefHandler
    {
        /// <summary>
        /// Collected once in Awake, so operation components added to children later are never
        /// toggled by SetState.
        /// </summary>
        private BuildingOperationCommon[] m_buildingOperations;
        /// <summary>
        /// Bit mask matched against each child's operation type; any shared bit selects that child.
        /// </summary>
        [SerializeField]
        private BuildingOperationType m_operationType;

        protected Entity BuildingEntity
        {
            get { return m_buildingEntity; }
        }
        
        private Entity m_buildingEntity;
        /// <summary>
        /// Last value applied by SetState; it starts false, so a first SetState(false) returns
        /// early and changes nothing.
        /// </summary>
        private bool m_state;
        
        protected abstract void CheckActiveState();
        protected abstract void OnActivated();
        protected abstract void OnDeactivated();

        protected virtual void Awake()
        {
            m_buildingOperations = GetComponentsInChildren<BuildingOperationCommon>();
        }

        protected void OnEnable()
        {
            EventBus.WithContext(gameObject).AddListener(BuildingEvents.ON_BUILDING_ACTIVATED, OnActivated);
            EventBus.WithContext(gameObject).AddListener(BuildingEvents.ON_BUILDING_DEACTIVATED, OnDeactivated);
            EventBus.AddListener(PhaseEvents.NEXT_DAY, CheckActiveState);
            EventBus.AddListener(PhaseEvents.CHANGE_PHASE, CheckActiveState);
        }

        private void Start()
        {
            CheckActiveState();
        }

        protected void OnDisable()
        {
            // Mirrors OnEnable with the same contexts and handlers, so a disabled controller
            // receives none of these events.
            EventBus.WithContext(gameObject).RemoveListener(BuildingEvents.ON_BUILDING_ACTIVATED, OnActivated);
            EventBus.WithContext(gameObject).RemoveListener(BuildingEvents.ON_BUILDING_DEACTIVATED, OnDeactivated);
            EventBus.RemoveListener(PhaseEvents.NEXT_DAY, CheckActiveState);
            EventBus.RemoveListener(PhaseEvents.CHANGE_PHASE, CheckActiveState);
        }

        public void Init(EntityManager entityManager, Entity entity)
        {
            this.m_buildingEntity = entity;
            // Re-evaluates at once so the state reflects the newly assigned entity without waiting
            // for a phase event.
            CheckActiveState();
        }

        protected void SetState(bool active)
        {
            if (m_state == active)
            {
                return;
            }

            m_state = active;
            foreach (var operation in m_buildingOperations)
            {
                // Example: a mask of 0b011 and an operation type of 0b010 give a nonzero AND, so
                // that operation is toggled; a type of 0b100 gives zero and is left unchanged.
                if ((m_operationType & operation.GetOperationType) != 0)
                {
                    operation.IsOperational = active;
                }
            }
        }
    }
}
