/*
 * Damage source kinds as single bits; None is zero.
 */
namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
    public enum DamageSourceType
    {
        None = 0,
        Melee = 1 << 0,
        Ranged = 1 << 1,
        AOE = 1 << 2
    }
}
