/*
 * Hover panel for one NPC entity. Setup stores the entity and refreshes with no transition.
 * Refresh reads which housing, job and tag components the entity has, sends each as an on or off
 * State flag through the dispatcher, and shows its name. While enabled, the panel listens to hire,
 * housing and job events and refreshes only when the event names its own entity. AdditionalEvents
 * exposes the State enum type so its flags are available as UI events.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using Oblelin.Engine.GeneralECS.Common;
using TMPro;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Assertions;

namespace Oblelin.Game.UI
{
    public class NPCHoverInfo : UIWidget, IUICustomEventProvider, ISetupable<Entity>
    {
        public Type AdditionalEvents => typeof(State);
        public Entity Entity { get; private set; }

        [SerializeField] private TMP_Text m_name;

        protected void OnEnable()
        {
            // The refresh is skipped when the entity does not exist, for example before Setup has
            // run.
            if (ECS.Exists(Entity))
                Refresh();

            EventBus.AddListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN, OnEmployeeHousingAssign);
            EventBus.AddListener<Entity>(VisitorEvents.FOUND_HOUSE, OnVisitorHousingAssign);
            EventBus.AddListener<(Entity, VisitorHireType)>(VisitorEvents.HIRE, OnVisitorHire);
            EventBus.AddListener<(BuildingConfig, Entity)>(BuildingEvents.ON_COMPANION_ASSIGNED, OnJobAssign);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN,
                OnEmployeeHousingAssign);
            EventBus.RemoveListener<Entity>(VisitorEvents.FOUND_HOUSE, OnVisitorHousingAssign);
            EventBus.RemoveListener<(Entity, VisitorHireType)>(VisitorEvents.HIRE, OnVisitorHire);
            EventBus.RemoveListener<(BuildingConfig, Entity)>(BuildingEvents.ON_COMPANION_ASSIGNED, OnJobAssign);
        }

        public void Setup(Entity entity)
        {
            Entity = entity;
            Refresh(instant: true);
        }

        private void Refresh(bool instant = false)
        {
            bool hasHouse = ECS.Has<LivingComponent>(Entity);
            bool hasJob = ECS.Has<CompanionBuildingAssigningComponent>(Entity);
            bool isVisitor = ECS.Has<VisitorTagComponent>(Entity);
            bool isEmployee = ECS.Has<EmployeeTagComponent>(Entity);

            // Every flag is sent on each refresh, so stale flags are cleared. The instant value is
            // true from Setup and false from event-driven refreshes.
            m_dispatcher.Dispatch((UIEventMask)State.HasHouse, hasHouse, instant);
            m_dispatcher.Dispatch((UIEventMask)State.HasJob, hasJob, instant);
            m_dispatcher.Dispatch((UIEventMask)State.IsVisitor, isVisitor, instant);
            m_dispatcher.Dispatch((UIEventMask)State.IsEmployee, isEmployee, instant);

            // The name falls back to empty when the entity no longer exists.
            m_name.text = ECS.Exists(Entity) ? ECS.GetObject<EntityNameComponent>(Entity).Name : "";
        }

        private void OnEmployeeHousingAssign(EmployeeHousingAssignData data)
        {
            if (data.Employee == Entity)
                Refresh();
        }

        private void OnVisitorHousingAssign(Entity entity)
        {
            if (entity == Entity)
                Refresh();
        }

        private void OnVisitorHire((Entity entity, VisitorHireType type) eventData)
        {
            if (eventData.entity == Entity)
                Refresh();
        }

        private void OnJobAssign((BuildingConfig, Entity) data)
        {
            // The job event carries the companion entity as its second tuple item.
            if (Entity == data.Item2)
                Refresh();
        }

        /// <summary>
        /// Each value is a distinct power of two (2^20, 2^21, 2^25, 2^26), so the values can be
        /// cast to UIEventMask as separate flags.
        /// </summary>
        private enum State
        {
            HasHouse = 1048576,
            HasJob = 2097152,
            IsVisitor = 33554432,
            IsEmployee = 67108864
        }
    }
}
