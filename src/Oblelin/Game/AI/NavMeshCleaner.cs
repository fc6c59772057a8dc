using System.Collections.Generic;
using UnityEngine;


namespace Oblelin.Game.AI
{
    /// <summary>
    /// Cleans procedurally created navmesh
    /// </summary>
    public class NavMeshCleaner : MonoBehaviour
    {
        /// <summary>
        /// Name of the non walkable area
        /// </summary>
        private const string NON_WALKABLE_AREA = "Not Walkable";

        /// <summary>
        /// The default name for the procedurally generated mesh
        /// </summary>
        private const string MESH_GO_NAME = "_Mesh(DontSave)";

        /// <summary>
        /// Wall colliders layer
        /// </summary>
        private const string WALL_LAYER = "Walls";

        /// <summary>
        /// Serialized so that points set in the inspector are kept with the scene.
        /// </summary>
        [SerializeField]
        private List<Vector3> m_walkablePoint = new List<Vector3>();

    }
}
