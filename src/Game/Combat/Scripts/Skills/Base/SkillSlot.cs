/*
 * Four skill slots, numbered 0 to 3.
 */
namespace Game.Combat.Scripts.Skills.Base
{
    public enum SkillSlot
    {
        Skill1,
        Skill2,
        Skill3,
        Skill4
    }
}
