/*
 * Weapon categories with explicit values; NONE is 0, and LAUNCHER is 5.
 */
namespace Game.Combat.Scripts.Weapons_New.Weapons
{
    public enum WeaponType
    {
        NONE = 0,

        PISTOL = 1,
        RIFLE = 2,
        PRECISION = 3,
        HEAVY = 4,
        LAUNCHER = 5,
    }
}
