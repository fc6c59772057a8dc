// Stand-in for UnityEngine.AI.NavMeshQueryFilter: which agent type and areas a query uses.
namespace UnityEngine.AI
{
    public struct NavMeshQueryFilter
    {
        public int agentTypeID { get; set; }
        public int areaMask { get; set; }
    }
}
