/*
 * Asset naming the stat to change and the formula for the amount added to it; Create builds the
 * passive skill.
 */
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "ModifyInitialStatsPassiveSkillConfig", menuName = "Skills/Passive/ModifyInitialStatsPassiveSkillConfig", order = 0)]
    public class ModifyInitialStatsPassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// Key into the owner's InitialCombatStats.
        /// </summary>
        [SerializeField]
        private StatKey m_statKey;
        [SerializeField]
        private AttributeFormula m_formula;

        public StatKey StatKey => m_statKey;
        public AttributeFormula Formula => m_formula;
        
        public override BaseSkill Create()
        {
            return new ModifyInitialStatsPassiveSkill(this);
        }
    }
}
