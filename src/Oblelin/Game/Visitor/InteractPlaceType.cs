/*
 * Visitor interaction place: Activity or Work.
 */
namespace Oblelin.Game.Visitor
{
    public enum InteractPlaceType
    {
        Activity,
        Work
    }
}
