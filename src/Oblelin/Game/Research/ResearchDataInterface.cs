/*
 * Generic getters for a value, and for a type restricted to enums.
 */
namespace Oblelin.Game.Research
{
    public interface IValueGetter<T>
    {
        public T Value { get; }
    }

    public interface ITypeGetter<T> where T: System.Enum
    {
        public T Type { get; }
    }
}
