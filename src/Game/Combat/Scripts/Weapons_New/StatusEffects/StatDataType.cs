/*
 * Chooses whether a stat entry is a plain value or a multiplier.
 */
namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    public enum StatDataType
    {
        Value,
        Multiplier
    }
}
