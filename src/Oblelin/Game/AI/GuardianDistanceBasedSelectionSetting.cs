/*
 * Holds the serialized distance thresholds and per-distance random configs that the guardian's
 * skill agent receives through SetDistanceBasedDecisionSetting. The three distances default to 5,
 * 7.5 and 10. Two skill-selector entry arrays and two random decider configs go with them. How
 * each band is bounded and used is decided by the code that reads these getters.
 */
using System;
using Game.General.Scripts.RandomUtils;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [Serializable]
    public class GuardianDistanceBasedSelectionSetting
    {
        /// <summary>
        /// The defaults rise from close to medium to far; keep them in that order if the reading
        /// code compares against them as bands.
        /// </summary>
        [SerializeField] private float m_close = 5f;
        [SerializeField] private float m_medium = 7.5f;
        [SerializeField] private float m_far = 10f;
        [SerializeField] private BaseRandomSelectorEntryConfig<GuardianSkillEnum>[] m_subCloseGroupASkillSelectionConfigs;
        [SerializeField] private BaseRandomSelectorEntryConfig<GuardianSkillEnum>[] m_closeMediumGroupASkillSelectionConfigs;
        /// <summary>
        /// Random decider configs, unlike the arrays above, which feed weighted skill selectors
        /// over GuardianSkillEnum values.
        /// </summary>
        [SerializeField] private BaseRandomDeciderConfig m_mediumFarBirdStrikeResetConfig;
        [SerializeField] private BaseRandomDeciderConfig m_superFarBirdStrikeResetConfig;

        public float Close => m_close;
        public float Medium => m_medium;
        public float Far => m_far;
        public BaseRandomSelectorEntryConfig<GuardianSkillEnum>[] SubCloseGroupASkillSelectionConfigs => m_subCloseGroupASkillSelectionConfigs;
        public BaseRandomSelectorEntryConfig<GuardianSkillEnum>[] CloseMediumGroupASkillSelectionConfigs =>
            m_closeMediumGroupASkillSelectionConfigs;
        public BaseRandomDeciderConfig MediumFarBirdStrikeResetConfig => m_mediumFarBirdStrikeResetConfig;
        public BaseRandomDeciderConfig SuperFarBirdStrikeResetConfig => m_superFarBirdStrikeResetConfig;

    }
}
