/*
 * Highlight polarity; Positive is zero, so it is the default value.
 */
namespace Oblelin.Game.BaseCamp;

public enum HighlightType
{
    Positive,
    Negative
}
