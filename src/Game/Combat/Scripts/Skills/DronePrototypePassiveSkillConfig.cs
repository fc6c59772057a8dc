/*
 * Asset listing the drone configs that the prototype passive skill spawns, one drone per entry in
 * array order. An empty array spawns none.
 */
using Game.Combat.Scripts.Skills.Base;
using Game.Drone;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "DronePrototypePassiveSkillConfig", menuName = "Skills/Passive/DronePrototypePassiveSkillConfig")]
    public class DronePrototypePassiveSkillConfig : BasePassiveSkillConfig
    {
        [SerializeField]
        private BaseSpringDroneConfig[] m_droneConfig;

        public BaseSpringDroneConfig[] DroneConfig => m_droneConfig;
        
        public override BaseSkill Create()
        {
            return new DronePrototypePassiveSkill(this);
        }
    }
}
