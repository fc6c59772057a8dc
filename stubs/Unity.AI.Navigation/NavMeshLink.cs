// Stand-in for Unity.AI.Navigation.NavMeshLink: a link between two navmesh points.
using UnityEngine;

namespace Unity.AI.Navigation
{
    public class NavMeshLink : MonoBehaviour
    {
    }
}
