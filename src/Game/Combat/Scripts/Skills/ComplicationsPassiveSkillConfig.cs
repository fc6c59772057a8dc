/*
 * ScriptableObject asset, created from the Skills/Passive menu, that supplies the damage dealer
 * config for ComplicationsPassiveSkill.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(ComplicationsPassiveSkillConfig), menuName = "Skills/Passive/" + nameof(ComplicationsPassiveSkillConfig), order = 0)]
    public class ComplicationsPassiveSkillConfig : BasePassiveSkillConfig
    {
        /// <summary>
        /// Used in the skill's Init to create the damage dealer on the owner's GameObject.
        /// </summary>
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;

        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
        
        public override BaseSkill Create()
        {
            return new ComplicationsPassiveSkill(this);
        }
    }
}
