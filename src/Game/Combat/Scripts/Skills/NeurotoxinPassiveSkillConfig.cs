/*
 * Asset holding the dealer config used to poison targets on critical hits; Create builds the
 * passive skill that applies it.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "NeurotoxinPassiveSkillConfig", menuName = "Skills/Passive/NeurotoxinPassiveSkillConfig")]
    public class NeurotoxinPassiveSkillConfig : BasePassiveSkillConfig
    {
        [SerializeField]
        private BaseDamageDealerConfig m_neurotoxinDamageDealerConfig;

        public BaseDamageDealerConfig NeurotoxinDamageDealerConfig => m_neurotoxinDamageDealerConfig;

        public override BaseSkill Create()
        {
            return new NeurotoxinPassiveSkill(this);
        }
    }
}
