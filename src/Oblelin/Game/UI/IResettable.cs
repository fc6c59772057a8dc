/*
 * Single-method contract for resetting an object.
 */
namespace Oblelin.Game.UI
{
    public interface IResettable
    {
        void Reset();
    }
}
