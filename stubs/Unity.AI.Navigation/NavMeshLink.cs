// Stand-in for Unity.AI.Navigation.NavMeshLink: a link between two navmesh points; it keeps its settings.
using UnityEngine;

namespace Unity.AI.Navigation
{
    public class NavMeshLink : MonoBehaviour
    {
        public int agentTypeID { get; set; }
        public Vector3 startPoint { get; set; }
        public Vector3 endPoint { get; set; }
        public float width { get; set; }
        public int area { get; set; }
    }
}
