/*
 * Listener told each time a TData instance is added or removed.
 */
namespace Oblelin.Game.UI
{
    public interface IMarkerProviderListener<TData>
    {
        void Add(TData instance);
        void Remove(TData instance);
    }
}
