/*
 * Adds no behaviour of its own: a drone skill is an active skill with an energy-costing config.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Skills.Base
{
    public abstract class BaseDroneSkill<T> : BaseActiveSkill<T> where T : BaseActiveSkillConfig
    {
        protected BaseDroneSkill(T config) : base(config)
        {
        }
    }
}
