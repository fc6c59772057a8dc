/*
 * Abstract producer of T; Singleton instantiates a subclass to build its instance.
 */
namespace Fracturing
{
    public abstract class Factory<T>
    {
        public abstract T Create();
    }
}
