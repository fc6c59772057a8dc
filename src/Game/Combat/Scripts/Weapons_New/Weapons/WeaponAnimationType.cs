/*
 * Animation sets; numbers match WeaponType only up to RIFLE.
 */
namespace Game.Combat.Scripts.Weapons_New.Weapons
{
    public enum WeaponAnimationType
    {
        NONE = 0,
        
        PISTOL = 1,
        RIFLE = 2,
        HEAVY = 3,
        LAUNCHER = 4,
    }
}
