/*
 * Builds one overview notification for each employee that has a HousingNeedComponent but no
 * LivingComponent, labelled with the employee's name. RefreshInfo swaps in a fresh m_contextSet,
 * clears m_currentValidPack, and rebuilds both from the query before passing them, together with
 * the previous context set, to the base class's NotifyRefresh. Housing assign, housing remove,
 * housing cleanup and hire events all schedule the same deferred refresh. The refresh is skipped
 * once the component is disabled.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Localization;
using Oblelin.Game.Visitor.Needs;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI.BaseCamp
{
    public class EmployeeNoShelterInfoProvider : BaseOverviewInfoProvider
    {
        [SerializeField]
        private LocalizationStringParmPack m_locPack;

        public override void RefreshInfo()
        {
            // The old context set is kept for the NotifyRefresh call at the end, and the field
            // gets a new set to fill during this pass.
            var oldSet = m_contextSet;
            m_contextSet = new HashSet<object>();
            m_currentValidPack.Clear();

            // The temporary array is disposed after the loop. An empty query skips the loop, so
            // NotifyRefresh receives an empty pack list.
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

            // Only the first parameter of the pack survives, so the serialized pack must define at
            // least one. Its Value becomes the employee's name, or the fallback text when the
            // entity has no EntityNameComponent.
            locPack.ParamsArray = new[]{ locPack.ParamsArray[0] with
            {
                Value = ECS.HasObject<EntityNameComponent>(employee) ? ECS.GetObject<EntityNameComponent>(employee).Name : "No name employee"
            } };

            var entry = new OverviewNotificationEntry(InfoLevel, locPack);

            // Pairing the entity with this provider makes the context distinct per provider, and
            // the same context object goes into both the pack and m_contextSet.
            var context = new ContextPack(employee, this);

            pack = new OverviewNotificationEntryPack(entry, context);
            m_contextSet.Add(context);
            m_currentValidPack.Add(pack);
            return false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Assign and remove share one handler because both only trigger a refresh; the event
            // payload is not read.
            EventBus.AddListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN, OnHousingChanged);
            EventBus.AddListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_REMOVE, OnHousingChanged);
            EventBus.AddListener<Entity>(VisitorEvents.EMPLOYEE_HOUSING_CLEANUP, OnHousingCleanUp);
            EventBus.AddListener<(Entity employee, VisitorHireType newJobComponent)>(VisitorEvents.HIRE, OnHire);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN, OnHousingChanged);
            EventBus.RemoveListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_REMOVE, OnHousingChanged);
            EventBus.RemoveListener<Entity>(VisitorEvents.EMPLOYEE_HOUSING_CLEANUP, OnHousingCleanUp);
            EventBus.RemoveListener<(Entity employee, VisitorHireType newJobComponent)>(VisitorEvents.HIRE, OnHire);
        }

        private void OnHousingChanged(EmployeeHousingAssignData eventData)
        {
            HackyDelayRefresh();
        }

        private void OnHire((Entity employee, VisitorHireType newJobComponent) eventData)
        {
            HackyDelayRefresh();
        }

        private void OnHousingCleanUp(Entity employee)
        {
            HackyDelayRefresh();
        }

        /// <summary>
        /// The refresh is deferred by two Task.Yield awaits, so it runs after the event handler has
        /// returned. It only runs if the component is still enabled at that point.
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
        /// Matches entities tagged as employees that have a housing need but no LivingComponent,
        /// and is shared by every instance through the static field.
        /// </summary>
        static EntityQueryWrapper m_employeeQuery = new(
            () => ECS.GetEntityQuery(new EntityQueryDesc
            {
                All = new[]
                {
                    ComponentType.ReadOnly<EmployeeTagComponent>(),
                    ComponentType.ReadOnly<HousingNeedComponent>()
                },
                None = new ComponentType[]
                {
                    typeof(LivingComponent)
                }
            }));
    }
}
