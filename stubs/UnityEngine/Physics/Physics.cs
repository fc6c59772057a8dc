// Stand-in for UnityEngine.Physics: scene queries that find nothing; no simulation.
namespace UnityEngine
{
    public static class Physics
    {
    }
}
