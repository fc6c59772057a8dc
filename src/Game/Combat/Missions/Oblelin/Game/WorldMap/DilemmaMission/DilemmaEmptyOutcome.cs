/*
 * Outcome that is always valid and changes nothing, reporting Empty as its fixed type.
 */
using System;
using UnityEngine;

namespace Game.Combat.Missions.Oblelin.Game.WorldMap.DilemmaMission
{
    [Serializable]
    public struct DilemmaEmptyOutcome : IDilemmaOutcome
    {
        public DilemmaOutcomeType OutcomeType
        {
            get => DilemmaOutcomeType.Empty;
            set { }
        }

        public void OnOutcomeReached()
        {
        }

        public bool IsOutcomeValid()
        {
            return true;
        }
    }
}
