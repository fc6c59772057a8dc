/*
 * Comparison outcome; Equal is 0 and the default.
 */
namespace Oblelin.Game.UI
{
    public enum ComparisonResult
    {
        Equal,
        Inferior,
        Superior
    }
}
