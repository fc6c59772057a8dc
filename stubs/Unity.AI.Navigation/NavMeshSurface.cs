// Stand-in for Unity.AI.Navigation.NavMeshSurface: a navmesh built over an area; it keeps its settings and data, nothing is baked.
using UnityEngine;
using UnityEngine.AI;

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : MonoBehaviour
    {
        public int agentTypeID { get; set; }
        public CollectObjects collectObjects { get; set; }
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public Vector3 center { get; set; } = new Vector3(0f, 2f, 0f);
        public LayerMask layerMask { get; set; } = -1;
        public NavMeshCollectGeometry useGeometry { get; set; }
        public bool ignoreNavMeshAgent { get; set; } = true;
        public bool overrideTileSize { get; set; }
        public int tileSize { get; set; } = 256;
        public bool overrideVoxelSize { get; set; }
        public float voxelSize { get; set; }
        public float minRegionArea { get; set; } = 2f;
        public NavMeshData navMeshData { get; set; }

        public AsyncOperation UpdateNavMesh(NavMeshData data) => new AsyncOperation(true);

        /// <summary>
        /// This is empty, unlike the real surface, which adds navMeshData to the NavMesh.
        /// </summary>
        public void AddData()
        {
        }

        public void RemoveData()
        {
        }
    }
}
