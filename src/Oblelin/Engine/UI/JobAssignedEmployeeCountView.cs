/*
 * Shows how many employees are assigned to jobs against the total employee count, and refreshes
 * whenever a companion is assigned to or unassigned from a building. While the component is
 * enabled, both events route to one handler, which recounts everything. The assigned count is
 * tinted while some employees have no job. When a dispatcher is linked, the view also pushes a
 * flag state to it, and that work runs inside the same animation process as the number updates.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using System.Threading;
using TMPro;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class JobAssignedEmployeeCountView : MonoBehaviour, IRefreshable, IUIEnumEventProvider<JobAssignedEmployeeCountView.EmployeeCountState>
    {
        /// <summary>
        /// Flags can combine. With 0 assigned out of 0 total, both NoEmployeeAssigned and
        /// AllSlotTaken are set, giving the value 3.
        /// </summary>
        [System.Flags]
        enum EmployeeCountState
        {
            NoEmployeeAssigned = 1 << 0,
            AllSlotTaken = 1 << 1,
        }

        [SerializeField]
        UIEventDispatcher m_dispatcher;

        [SerializeField]
        private IntegerTextTarget m_employedCount;

        [SerializeField]
        private IntegerTextTarget m_totalCount;
        [SerializeField] private Color m_hasUnassignedColor = Color.white;

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        private void OnEnable()
        {
            // Assignment and unassignment both change the count, so they share one handler. The
            // listeners added here are removed in OnDisable, so a disabled view gets no events.
            EventBus.AddListener<(BuildingConfig, Entity)>(BuildingEvents.ON_COMPANION_ASSIGNED, OnEmployeeJobChanged);
            EventBus.AddListener<(BuildingConfig, Entity)>(BuildingEvents.ON_COMPANION_UNASSIGNED, OnEmployeeJobChanged);
            // The refresh is instant on enable, so the numbers are correct at once and do not
            // animate from stale values.
            this.Refresh(AnimationFactory.None, true);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<(BuildingConfig, Entity)>(BuildingEvents.ON_COMPANION_ASSIGNED, OnEmployeeJobChanged);
            EventBus.RemoveListener<(BuildingConfig, Entity)>(BuildingEvents.ON_COMPANION_UNASSIGNED, OnEmployeeJobChanged);
        }

        public void Refresh(IAnimationProcess process, bool instant)
        {
            // The assigned count comes from the entity query and the total from VisitorHelper.
            // With 3 assigned out of 5, hasUnassigned is true and the assigned number takes
            // m_hasUnassignedColor.
            var count = JobSystemHelper.AssignedEmployees.CalculateEntityCount();
            var total = VisitorHelper.EmployeeCount;
            var hasUnassigned = count < total;

            if (hasUnassigned)
            {
                m_employedCount.SetColor(m_hasUnassignedColor);
            }
            else
            {
                m_employedCount.ResetColor();
            }
            
            m_employedCount.Set(count, process, instant);
            m_totalCount.Set(total, process, instant);

            // The dispatcher is optional. The role starts at 0 (no flag), and the task SetFlag
            // returns is added to the caller's process so it runs alongside the text animations.
            if (m_dispatcher != null)
            {
                EmployeeCountState role = 0;
                if (!hasUnassigned)
                {
                    role |= EmployeeCountState.AllSlotTaken;
                }

                if (count == 0)
                {
                    role |= EmployeeCountState.NoEmployeeAssigned;
                }

                process.Add(m_dispatcher.SetFlag(role, false, default(CancellationToken)));
            }

        }

        private void OnEmployeeJobChanged((BuildingConfig, Entity) evt)
        {
            // The event payload is ignored, because the view always recounts from scratch and
            // animates the change.
            this.Refresh(AnimationFactory.None, false);
        }
    }
}
