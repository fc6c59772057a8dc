// Stand-in for UnityEngine.GeometryUtility: frustum planes and bounds tests.
namespace UnityEngine
{
    public static class GeometryUtility
    {
    }
}
