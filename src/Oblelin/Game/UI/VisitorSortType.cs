/*
 * Visitor sort keys, numbered 0 to 3.
 */
namespace Oblelin.Game.UI
{
    public enum VisitorSortType
    {
        Class,
        Rarity,
        Level,
        HiringCost
    }
}
