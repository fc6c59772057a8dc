/*
 * Trigger action kinds; NONE is 0, and KNOCKBACK is 1.
 */
namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    public enum TriggerActionType
    {
        NONE,
        KNOCKBACK
    }
}
