/*
 * Drone skill whose Execute always returns true and reads none of its config here.
 */
using Game.Combat.Scripts.Skills.Base;

namespace Game.Combat.Scripts.Skills
{
    public class BurstDamageDroneSkill : BaseDroneSkill<BurstDamageDroneSkillConfig>
    {
        public BurstDamageDroneSkill(BurstDamageDroneSkillConfig config) : base(config)
        {
        }

        public override bool Execute()
        {
            return true;
        }
    }
}
