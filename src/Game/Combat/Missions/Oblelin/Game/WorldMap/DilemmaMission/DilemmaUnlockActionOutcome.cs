/*
 * Outcome that runs an unlock action config when reached. It counts as valid only if that config
 * unlocks a world-map point of interest; any other unlock type makes the outcome invalid.
 */
using System;
using UnityEngine;

namespace Game.Combat.Missions.Oblelin.Game.WorldMap.DilemmaMission
{
    [Serializable]
    public struct DilemmaUnlockActionOutcome : IDilemmaOutcome
    {
        [SerializeField] private UnlockActionConfig m_unlockActionConfig;

        public UnlockActionConfig UnlockActionConfig => m_unlockActionConfig;
        public DilemmaOutcomeType OutcomeType
        {
            get => DilemmaOutcomeType.UnlockMissionPoi;
            set { }
        }

        public void OnOutcomeReached()
        {
            m_unlockActionConfig.ExecuteAction();
        }

        public bool IsOutcomeValid()
        {
            return m_unlockActionConfig.UnlockType == UnlockActionType.UnlockWorldMapPOI;
        }
    }
}
