/*
 * Skill attributes with explicit values, from None at 0 to Moving at 7.
 */
namespace Game.Combat.Scripts.Skills
{
    public enum SkillAttribute
    {
        None = 0,
        Security = 1,
        Engineering = 2,
        Science = 3,
        Medical = 4,
        Piloting = 5,
        Social = 6,
        Moving = 7
    }
}
