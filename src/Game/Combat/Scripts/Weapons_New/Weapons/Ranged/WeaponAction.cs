/*
 * Weapon actions; NONE is 0, and OVERHEATED is last at 5.
 */
namespace Game.Combat.Scripts.Weapons_New.Weapons.Ranged
{
    public enum WeaponAction
    {
        NONE,
        PRIMARY,
        SECONDARY,
        RELOAD,
        SKILL,
        OVERHEATED
    }
}
