/*
 * Weapon state values; NONE is 0 and the default.
 */
namespace Game.Combat.Scripts.Weapons_New.Weapons
{
    public enum WeaponState
    {
        NONE,
        ACTIVE,
        ENABLE,
        DISABLE,
    }
}
