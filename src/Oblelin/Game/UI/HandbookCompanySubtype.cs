/*
 * Handbook company filter with the single value All.
 */
namespace Oblelin.Game.UI
{
    public enum HandbookCompanySubtype
    {
        All
    }
}
