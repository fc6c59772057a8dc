/*
 * Self-healing skill action enum; its only member is HEAL.
 */
namespace Game.Combat.Scripts.Skills
{
    public enum SelfHealingActiveSkillAction
    {
        HEAL
    }
}
