// Stand-in for UnityEngine.Rendering.ListPool: a pool of reusable lists.
namespace UnityEngine.Rendering
{
    public static class ListPool<T>
    {
    }
}
