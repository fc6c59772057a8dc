/*
 * Picks which skill a guardian uses next and feeds the chosen skill's ring movement and aiming
 * settings to a movement agent. The agent methods marked for the node graph are what a graph
 * calls. DistanceBasedSelectSkill sorts the distance to the current goal into four bands. Each
 * band tries weighted random picks or random deciders first, then a fixed fallback order, and then
 * the base selection. SetMovementAgent and SetDistanceBasedDecisionSetting must both be called
 * before selecting by distance or starting skill movement.
 */
using Engine.NGraph.Runtime;
using Game.General.Scripts.RandomUtils;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [System.Serializable]
    public class GuardianAISkillConfig : BaseAISkillConfig<GuardianSkillEnum>
    {
        /// <summary>
        /// Per-skill settings that StartSkillMovement passes to the movement agent.
        /// </summary>
        [SerializeField] private CircularRingGoalAIMovementConfig m_movementConfig;
        [SerializeField] private CircularRingGoalAIAimingConfig m_aimingConfig;

        internal CircularRingGoalAIMovementConfig MovementConfig => m_movementConfig;
        internal CircularRingGoalAIAimingConfig AimingConfig => m_aimingConfig;
    }

    public class GuardianAISkill : PrefixedAISkill<GuardianSkillEnum, GuardianAISkillConfig>
    {
        internal CircularRingGoalAIMovementConfig GetMovementConfig()
        {
            return m_config.MovementConfig;
        }

        internal CircularRingGoalAIAimingConfig GetAimingConfig()
        {
            return m_config.AimingConfig;
        }
    }

    [NSubject]
    public class GuardianAISkillAgent : PrefixedAISkillAgent<GuardianSkillEnum, GuardianAISkillConfig, GuardianAISkill>
    {
        /// <summary>
        /// Set through SetMovementAgent and needed both to measure distance and to start movement.
        /// </summary>
        private CircularRingGoalAIMovementAgent m_movementAgent;

        private GuardianDistanceBasedSelectionSetting m_distanceBasedSelectionSetting;
        private BaseRandomSelector<GuardianSkillEnum> m_subCloseGroupASelector;
        private BaseRandomSelector<GuardianSkillEnum> m_closeMediumGroupASelector;
        private BaseRandomDecider m_mediumFarBirdStrikeDecider;
        private BaseRandomDecider m_superFarBirdStrikeDecider;

        public GuardianAISkillAgent(GuardianAISkillConfig[] skillConfigs, GuardianSkillEnum nullSkillKey) : base(skillConfigs, nullSkillKey)
        {
        }

        public void SetMovementAgent(CircularRingGoalAIMovementAgent movementAgent)
        {
            m_movementAgent = movementAgent;
        }

        /// <summary>
        /// Builds two selectors and two deciders from the setting, and a later call replaces all
        /// four.
        /// </summary>
        public void SetDistanceBasedDecisionSetting(GuardianDistanceBasedSelectionSetting setting)
        {
            m_distanceBasedSelectionSetting = setting;
            m_subCloseGroupASelector = new BaseRandomSelector<GuardianSkillEnum>(setting.SubCloseGroupASkillSelectionConfigs, m_nullSkillKey);
            m_closeMediumGroupASelector = new BaseRandomSelector<GuardianSkillEnum>(setting.CloseMediumGroupASkillSelectionConfigs, m_nullSkillKey);
            m_mediumFarBirdStrikeDecider = new BaseRandomDecider(setting.MediumFarBirdStrikeResetConfig);
            m_superFarBirdStrikeDecider = new BaseRandomDecider(setting.SuperFarBirdStrikeResetConfig);
        }

        /// <summary>
        /// Peeks at the front skill key without removing it, and gives the null key when the cache
        /// is empty.
        /// </summary>
        [NProperty]
        public GuardianSkillEnum CachedSkillKey
        {
            get
            {
                if (m_skillKeyCache.Count == 0)
                    return m_nullSkillKey;
                else 
                    return m_skillKeyCache.Peek();
            }
        }

        /// <summary>
        /// These overrides only forward to the base, and the attribute exposes them to the graph.
        /// </summary>
        [NMethod]
        public override bool NotAnySkillReady()
        {
            return base.NotAnySkillReady();
        }

        [NMethod]
        public override GuardianSkillEnum SelectSkill()
        {
            return base.SelectSkill();
        }

        [NMethod]
        public GuardianSkillEnum TrySelectShootComboSkill()
        {
            // Uses the base overload that selects one given skill.
            return SelectSkill(GuardianSkillEnum.ShootCombo);
        }

        [NMethod]
        public override void InterruptSkill(GuardianSkillEnum skillKey)
        {
            base.InterruptSkill(skillKey);
        }

        [NMethod]
        public override void FailSkill(GuardianSkillEnum skillKey)
        {
            base.FailSkill(skillKey);
        }

        [NMethod]
        public void StartSkillMovement(GuardianSkillEnum skillKey)
        {
            GuardianAISkill skill = m_skillDict[skillKey];
            // Both configs must be set before Start begins the movement.
            m_movementAgent.SetConfigs(skill.GetMovementConfig(), skill.GetAimingConfig());
            m_movementAgent.Start();
        }

        /// <summary>
        /// The bands use strict less-than tests, so the thresholds must rise in order. With Close
        /// 5, Medium 10 and Far 20, a distance of 5 goes to the close-medium band, 19.9 to
        /// medium-far, and 20 or more to super-far.
        /// </summary>
        [NMethod]
        public GuardianSkillEnum DistanceBasedSelectSkill()
        {
            var distance = m_movementAgent.GetCurrentGoalReferenceDistance();

            if (distance < m_distanceBasedSelectionSetting.Close)
                return SubCloseDistanceSelectSkill();
            if (distance < m_distanceBasedSelectionSetting.Medium)
                return CloseMediumDistanceSelectSkill();
            if (distance < m_distanceBasedSelectionSetting.Far)
                return MediumFarDistanceSelectSkill();

            return SuperFarDistanceSelectSkill();
        }

        /// <summary>
        /// Tries the random group pick first, then ShootCombo, then DefaultSlashCombo, then the
        /// base selection.
        /// </summary>
        public GuardianSkillEnum SubCloseDistanceSelectSkill()
        {
            var skillKey = RandomSelectSkill(m_subCloseGroupASelector);
            if (!skillKey.Equals(m_nullSkillKey)) return skillKey;

            if (CanCastSkill(GuardianSkillEnum.ShootCombo)) return GuardianSkillEnum.ShootCombo;
            if (CanCastSkill(GuardianSkillEnum.DefaultSlashCombo)) return GuardianSkillEnum.DefaultSlashCombo;

            return SelectSkill();
        }

        public GuardianSkillEnum CloseMediumDistanceSelectSkill()
        {
            var skillKey = RandomSelectSkill(m_closeMediumGroupASelector);
            if (!skillKey.Equals(m_nullSkillKey)) return skillKey;

            // BirdStrike is the fixed fallback when the random group gives the null key.
            if (CanCastSkill(GuardianSkillEnum.BirdStrike)) return GuardianSkillEnum.BirdStrike;

            return SelectSkill();
        }

        public GuardianSkillEnum MediumFarDistanceSelectSkill()
        {
            // BirdStrike is returned if it can be cast or if the decider says yes, even when it
            // cannot be cast.
            if (CanCastSkill(GuardianSkillEnum.BirdStrike) || m_mediumFarBirdStrikeDecider.Decide())
                return GuardianSkillEnum.BirdStrike;

            if (CanCastSkill(GuardianSkillEnum.ScytheBeam)) return GuardianSkillEnum.ScytheBeam;

            return SelectSkill();
        }

        public GuardianSkillEnum SuperFarDistanceSelectSkill()
        {
            // Only the decider is checked here, and castability is not.
            if (m_superFarBirdStrikeDecider.Decide())
                return GuardianSkillEnum.BirdStrike;

            return SelectSkill();
        }

        /// <summary>
        /// Collects the index of every entry whose skill cannot be cast, so the selector chooses
        /// among the rest. With entries A, B and C and only B uncastable, the forbidden list is
        /// [1].
        /// </summary>
        private GuardianSkillEnum RandomSelectSkill(BaseRandomSelector<GuardianSkillEnum> selector)
        {
            var forbiddenIndexes = new List<int>();
            // The loop keeps the entry count in i and counts up with index.
            for (int i = selector.Entries.Count, index = 0; index < i; index++)
            {
                if (!CanCastSkill(selector.Entries[index].GetKey()))
                    forbiddenIndexes.Add(index);
            }

            return selector.SelectWithForbidden(forbiddenIndexes);
        }
    }
}
