/*
 * Contract for objects with a parameterless Bind step.
 */
namespace Oblelin.Game.AI
{
    public interface IBindable
    {
        void Bind();
    }
}
