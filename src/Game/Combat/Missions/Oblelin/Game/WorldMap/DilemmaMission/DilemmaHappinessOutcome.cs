/*
 * Outcome that changes one employee's happiness. It is valid only while the singleton entity for
 * EmployeeConfig exists. When reached, it appends a HappinessChangeData entry to that entity's
 * buffer, with Happiness as the value and a modifier of 1.
 */
using System;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Game.Combat.Missions.Oblelin.Game.WorldMap.DilemmaMission
{
    [Serializable]
    public struct DilemmaHappinessOutcome : IDilemmaOutcome
    {
        public int Happiness;
        public VisitorConfig EmployeeConfig;
        
        public DilemmaOutcomeType OutcomeType
        {
            get => DilemmaOutcomeType.Happiness;
            set { }
        }
        
        public void OnOutcomeReached()
        {
            OnHappinessChange(Happiness);
        }

        public bool IsOutcomeValid()
        {
            return IsEmployeeExists(EmployeeConfig);
        }

        private void OnHappinessChange(int happiness)
        {
            var entity = Entity.Null;

            // If the employee no longer exists when the outcome is applied, a warning is logged
            // and nothing is applied.
            if (!ECS.TryGetSingletonByConfig(EmployeeConfig, out entity))
            {
                UnityEngine.Debug.LogWarning($"{EmployeeConfig.name} do not exist!");
                return;
            }
            
            var buffer = ECS.GetDynamicBuffer<HappinessChangeData>(entity);
            buffer.Add(new HappinessChangeData
            {
                Value = happiness,
                Modifier = 1f
            });
        }
        
        public bool IsEmployeeExists(VisitorConfig employeeConfig)
        {
            return ECS.TryGetSingletonByConfig(employeeConfig, out _);
        }
    }
}
