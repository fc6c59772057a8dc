/*
 * Handbook sections, numbered 0 to 5.
 */
namespace Oblelin.Game.UI
{
    public enum HandbookTypeEnum
    {
        Creature,
        Equipment,
        Character,
        Company,
        Tutorial,
        Journal
    }
}
