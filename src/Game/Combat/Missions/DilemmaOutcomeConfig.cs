/*
 * Asset that groups dilemma outcomes. The IDilemmaOutcome list is marked OdinSerialize so that its
 * interface-typed entries can be serialized. AreRequirementsAllMet answers by forwarding to the
 * attached unlock requirements' AreAllRequirementsMet.
 */
using System.Collections.Generic;
using Oblelin.Game.Research.UnlockRequirement;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Game.Combat.Missions
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "Oblelin/World Map/Dilemma Outcome Config")]
    public class DilemmaOutcomeConfig : SerializedScriptableObject
    {
        [OdinSerialize]
        private List<Oblelin.Game.WorldMap.DilemmaMission.IDilemmaOutcome> m_dilemmaOutcomes;
        
        [SerializeField]
        private UnlockRequirements m_outComeUnlockRequirements;
        
        public List<Oblelin.Game.WorldMap.DilemmaMission.IDilemmaOutcome> DilemmaOutcomes => m_dilemmaOutcomes;
        
        public bool AreRequirementsAllMet()
        {
            return m_outComeUnlockRequirements.AreAllRequirementsMet();
        }
    }
}
