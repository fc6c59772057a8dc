/*
 * Builds one overview notification for each employee entity that has EmployeeTagComponent but no
 * CompanionBuildingAssigningComponent. Each entry is labelled with the employee's name through the
 * serialized localization pack. RefreshInfo rebuilds m_currentValidPack and m_contextSet from the
 * query, then hands the new packs and the previous context set to the base class's NotifyRefresh.
 * Hire, companion assign and unassign, and job-cleanup events each request a deferred refresh.
 * Listeners are added in OnEnable and removed in OnDisable.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.Localization;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI.BaseCamp
{
    public class EmployeeNoJobInfoProvider : BaseOverviewInfoProvider
    {
        [SerializeField]
        private LocalizationStringParmPack m_locPack;

        public override void RefreshInfo()
        {
            // The previous context set is set aside before a new one is started, so the old
            // contexts can still be passed to NotifyRefresh while the new set fills.
            var oldSet = m_contextSet;
            m_contextSet = new HashSet<object>();
            m_currentValidPack.Clear();
            m_contextSet.Clear();

            // Allocator.Temp memory is short-lived and must be disposed in this same method, which
            // happens right after the loop.
            var entityArray = m_employeeQuery.Query.ToEntityArray(Allocator.Temp);

            var entityCount = entityArray.Length;

            if (entityCount > 0)
            {
                var currentEntity = new Entity();
                for (int i = 0; i < entityCount; i++)
                {
                    currentEntity = entityArray[i];
                    var contextPack = new ContextPack(currentEntity, this);
                    if (TryAddEntryIfNotExist(currentEntity))
                    {
                        if (oldSet.Contains(contextPack))
                        {
                            oldSet.Remove(contextPack);
                        }
                    }
                }
            }

            entityArray.Dispose();


            NotifyRefresh(m_currentValidPack, oldSet);
        }

        private bool TryAddEntryIfNotExist(Entity employee)
        {
            var pack = new OverviewNotificationEntryPack();
            var locPack = m_locPack;

            // Only the first parameter of the configured pack is kept, so the serialized pack
            // needs at least one parameter. That parameter's Value becomes the employee's name, or
            // the literal fallback text when the entity has no EntityNameComponent.
            locPack.ParamsArray = new[]{ locPack.ParamsArray[0] with
            {
                Value = ECS.HasObject<EntityNameComponent>(employee) ? ECS.GetObject<EntityNameComponent>(employee).Name : "No name employee"
            } };

            var entry = new OverviewNotificationEntry(InfoLevel, locPack);

            pack = new OverviewNotificationEntryPack(entry, employee);
            // The entity itself is recorded as this entry's context.
            m_contextSet.Add(employee);
            m_currentValidPack.Add(pack);
            return false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            EventBus.AddListener<(Entity employee, VisitorHireType newJobComponent)>(VisitorEvents.HIRE, OnHire);
            EventBus.AddListener<(BuildingConfig buildingConfig, Entity companion)>(BuildingEvents.ON_COMPANION_ASSIGNED, OnJobAssignChanged);
            EventBus.AddListener<(BuildingConfig buildingConfig, Entity companion)>(BuildingEvents.ON_COMPANION_UNASSIGNED, OnJobAssignChanged);
            EventBus.AddListener<Entity>(BuildingEvents.BEFORE_COMPANION_JOB_CLEANUP, OnJobCleanUp);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<(Entity employee, VisitorHireType newJobComponent)>(VisitorEvents.HIRE, OnHire);
            EventBus.RemoveListener<(BuildingConfig buildingConfig, Entity companion)>(BuildingEvents.ON_COMPANION_ASSIGNED, OnJobAssignChanged);
            EventBus.RemoveListener<(BuildingConfig buildingConfig, Entity companion)>(BuildingEvents.ON_COMPANION_UNASSIGNED, OnJobAssignChanged);
            EventBus.RemoveListener<Entity>(BuildingEvents.BEFORE_COMPANION_JOB_CLEANUP, OnJobCleanUp);
        }

        private void OnHire((Entity employee, VisitorHireType newJobComponent) eventData)
        {
            HackyDelayRefresh();
        }

        private void OnJobAssignChanged((BuildingConfig buildingConfig, Entity companion) eventData)
        {
            HackyDelayRefresh();
        }

        private void OnJobCleanUp(Entity companion)
        {
            HackyDelayRefresh();
        }

        /// <summary>
        /// Every event handler routes through here. The refresh runs only after two awaited
        /// Task.Yield calls rather than inside the event dispatch, and it is dropped if the
        /// component was disabled in the meantime.
        /// </summary>
        private async void HackyDelayRefresh()
        {
            await Task.Yield();
            await Task.Yield();
            if (enabled)
            {
                RefreshInfo();
            }
        }

        /// <summary>
        /// Static, so all instances share one query: entities with EmployeeTagComponent and without
        /// CompanionBuildingAssigningComponent, built through ECS.GetEntityQuery in the lambda
        /// given to the wrapper.
        /// </summary>
        static EntityQueryWrapper m_employeeQuery = new(
            () => ECS.GetEntityQuery(new EntityQueryDesc
            {
                None = new ComponentType[]
                {
                    typeof(CompanionBuildingAssigningComponent)
                },
                All = new[]
                {
                    ComponentType.ReadOnly<EmployeeTagComponent>()
                }
            }));
    }
}
