/*
 * Handbook equipment filters; the weapon entries reuse WeaponType numbers 1 to 5, and gear starts
 * at 12.
 */
namespace Oblelin.Game.UI
{
    public enum HandbookEquipmentSubtype
    {
        PISTOL = 1,
        RIFLE = 2,
        PRECISION = 3,
        HEAVY = 4,
        LAUNCHER = 5,
        ARMOR = 12,
        HELMET = 13,
        BACKPACK = 14,
        ARTIFACT = 15,
        ACCESSARY = 16,
    }
}
