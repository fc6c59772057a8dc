/*
 * Weapon kinds under the old type list: sword, bow, SMG.
 */
namespace Oblelin.Engine.Database
{
    public enum OldWeaponType
    {
        Sword,
        Bow,
        SMG
    }
}
