/*
 * Combinable skill category flags; for example, GrenadeSkill | HealingSkill equals 1 + 4 = 5.
 */
using System;

namespace Game.Combat.Scripts.Skills
{
    [Flags, Serializable]
    public enum SkillCategory
    {
        NONE = 0,
        GrenadeSkill = 1 << 0,
        DroneSkill = 1 << 1,
        HealingSkill = 1 << 2,
        DeployableSkill = 1 << 3
    }
}
