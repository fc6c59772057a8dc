/*
 * Damage kinds stored as short; Physical is 0, and the others are single bits.
 */
namespace Game.Combat.Scripts.Weapons_New.Damages.Base
{
    public enum DamageType : short
    {
        Physical = 0,
        Fire = 1 << 0,
        Poison = 1 << 1,
        Critical = 1 << 2,
        Energy = 1 << 3
    }
}
