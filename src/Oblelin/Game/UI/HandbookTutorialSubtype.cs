/*
 * Handbook tutorial filter with the single value All.
 */
namespace Oblelin.Game.UI
{
    public enum HandbookTutorialSubtype
    {
        All
    }
}
