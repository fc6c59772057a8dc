/*
 * Asset describing a dilemma mission on the world map. It holds localized text, a list of outcomes
 * and the unlock requirements, each exposed through a read-only property, and is created from the
 * asset menu.
 */
using System.Collections.Generic;
using Oblelin.Game.Research.UnlockRequirement;
using I2.Loc;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Game.Combat.Missions
{
    [CreateAssetMenu(menuName = "Oblelin/World Map/Dilemma Mission Config")]
    public class DilemmaMissionConfig : SerializedScriptableObject
    {
        [SerializeField] 
        private LocalizedString m_text;

        [SerializeField]
        private List<DilemmaOutcome> m_outcomes;

        [SerializeField]
        private UnlockRequirements m_unlockRequirements;
        
        public LocalizedString Text => m_text;

        public List<DilemmaOutcome> Outcomes => m_outcomes;

        public UnlockRequirements UnlockRequirements => m_unlockRequirements;
    }
}
