/*
 * Outcome with no effect of its own, valid only while the employee limit has not been reached; the
 * type setter ignores its value, so it always reports Employee.
 */
using System;
using Oblelin.Game;

namespace Game.Combat.Missions.Oblelin.Game.WorldMap.DilemmaMission
{
    [Serializable]
    public struct DilemmaEmployeeOutcome : IDilemmaOutcome
    {
        public DilemmaOutcomeType OutcomeType
        {
            get => DilemmaOutcomeType.Employee;
            set { }
        }
        
        public void OnOutcomeReached()
        {
        }

        public bool IsOutcomeValid()
        {
            return !VisitorHelper.HasReachedMaxEmployee();
        }
    }
}
