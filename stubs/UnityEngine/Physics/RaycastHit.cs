// Stand-in for UnityEngine.RaycastHit: the result of a scene query (there never is one here).
namespace UnityEngine
{
    public struct RaycastHit
    {
    }
}
