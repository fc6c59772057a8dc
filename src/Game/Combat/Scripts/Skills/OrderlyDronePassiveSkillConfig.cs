/*
 * Asset for the drone skill: the formula for the HP regeneration bonus granted during combat, and
 * the drone config used to create the drone; Create builds the passive skill.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Skills.Base;
using Game.Drone;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "OrderlyDronePassiveSkillConfig", menuName = "Skills/Passive/OrderlyDronePassiveSkillConfig", order = 0)]
    public class OrderlyDronePassiveSkillConfig : BasePassiveSkillConfig
    {
        [SerializeField]
        private AttributeFormula m_hpRegBonusFormula;
        [SerializeField]
        private SpringDroneConfig m_droneConfig;
        
        public AttributeFormula HPRegBonusFormula => m_hpRegBonusFormula;
        public SpringDroneConfig DroneConfig => m_droneConfig;

        public override BaseSkill Create()
        {
            return new OrderlyDronePassiveSkill(this);
        }
    }
}
