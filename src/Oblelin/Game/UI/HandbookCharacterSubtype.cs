/*
 * Handbook character filter with the single value All.
 */
namespace Oblelin.Game.UI
{
    public enum HandbookCharacterSubtype
    {
        All
    }
}
