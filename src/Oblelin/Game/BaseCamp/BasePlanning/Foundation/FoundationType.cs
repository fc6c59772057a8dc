/*
 * Foundation kinds; None is zero and the default, followed by Normal, Plaza and eight Derelict
 * variants.
 */
namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation;

public enum FoundationType
{
    None,
    Normal,
    Plaza,
    Derelict1,
    Derelict2,
    Derelict3,
    Derelict4,
    Derelict5,
    Derelict6,
    Derelict7,
    Derelict8,
}
