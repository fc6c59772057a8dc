/*
 * Designer-edited asset that pairs a mine config with a damage dealer config for the caltrops
 * skill. Create builds a CaltropsPassiveSkill from it.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Explosive;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "CaltropPassiveSkillConfig", menuName = "Skills/Passive/CaltropPassiveSkillConfig")]
    public class CaltropsPassiveSkillConfig : BasePassiveSkillConfig
    {
        public MineConfig MineConfig => m_mineConfig;
        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;

        [SerializeField] private MineConfig m_mineConfig;
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;

        /// <summary>
        /// CaltropsPassiveSkill creates the mine and its damage dealer from these two configs on
        /// each drop.
        /// </summary>
        public override BaseSkill Create() => new CaltropsPassiveSkill(this);
    }
}
