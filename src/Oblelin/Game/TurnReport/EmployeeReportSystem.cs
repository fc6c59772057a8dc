/*
 * Gathers employee numbers for one day's report. OnInitialize starts counting HIRE events into
 * NewHires, and OnDisposed stops it. When the day is finalized, OnFinalize reads counts from the
 * employee, homeless, unassigned and hungry queries. It also stores each employee's happiness as a
 * fraction of the maximum for that employee's rarity.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Visitor;
using Unity.Collections;
using Oblelin.Engine.Database;
using Unity.Entities;
using Oblelin.Engine.Events;
using Game.Harvesting.Scripts;
using Oblelin.Game.BaseCamp;

namespace Oblelin.Game.TurnReport
{
    public class EmployeeReportSystem : ReportProvider<TurnReportEmployeeData>
    {
        /// <summary>
        /// Every counter starts at zero and Happiness is empty. This is the state m_current returns
        /// to after each Next, so NewHires counts only the hires since the last day closed.
        /// </summary>
        public override TurnReportEmployeeData GetDefaultData()
        {
            return new TurnReportEmployeeData
            {
                GainedLevel = 0,
                Homeless = 0,
                Hungry = 0,
                JobLess = 0,
                NewHires = 0,
                EmployeeCount = 0,
                Happiness = new float[0]
            };
        }

        protected override void OnInitialize()
        {
            EventBus.AddListener<(Entity, VisitorHireType)>(VisitorEvents.HIRE, OnEmployeeHired);
        }

        protected override void OnDisposed()
        {
            EventBus.RemoveListener<(Entity, VisitorHireType)>(VisitorEvents.HIRE, OnEmployeeHired);
        }

        protected override void OnFinalize()
        {
            // TempJob array. The finally block disposes it even if reading a component throws.
            var employees = VisitorHelper.Employees.ToEntityArray(Allocator.TempJob);

            try
            {
                // EmployeeCount equals the array length, so the loop below stays within both the
                // array and the new Happiness array.
                m_current.EmployeeCount = employees.Length;
                m_current.Homeless = HousingHelper.HomelessEmployees.CalculateEntityCount();
                m_current.JobLess = JobSystemHelper.UnassignedEmployees.CalculateEntityCount();
                // Always reset to 0 here. Nothing in this provider sets it to any other value.
                m_current.GainedLevel = 0;
                m_current.Hungry = VisitorHelper.HungryEmployees.CalculateEntityCount();

                m_current.Happiness = new float[employees.Length];
                for (var i = 0; i < m_current.EmployeeCount; i++)
                {
                    var happiness = employees[i].Get<HappinessComponent>();
                    var level = employees[i].Get<VisitorRarityComponent>();
                    // The maximum happiness depends on the employee's rarity, so two employees
                    // with the same raw happiness can end up with different fractions.
                    var maxHappiness = SingletonScriptableObject<HappinessConfig>.Instance.GetMaxHappiness(level.Value);

                    // The float cast makes this a floating-point division. For example, a
                    // happiness of 30 against a maximum of 40 gives 0.75.
                    m_current.Happiness[i] = (float)happiness.Value / maxHappiness;
                }
            }
            finally
            {
                employees.Dispose();
            }
        }

        private void OnEmployeeHired((Entity visitor, VisitorHireType visitorType) eventData)
        {
            // Adds one for each HIRE event. The count resets to 0 when Next replaces m_current
            // with the default data.
            m_current.NewHires++;
        }
    }
}
