/*
 * Plain struct pairing a skill config id with a float cooldown.
 */
using Oblelin.Engine.Database;

namespace Game.Combat.Scripts.Skills.Base
{
    public struct BaseSkillData
    {
        public ConfigId ConfigId;
        public float Cooldown;
    }
}
