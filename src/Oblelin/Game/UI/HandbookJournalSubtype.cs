/*
 * Handbook journal filter with the single value All.
 */
namespace Oblelin.Game.UI
{
    public enum HandbookJournalSubtype
    {
        All
    }
}
