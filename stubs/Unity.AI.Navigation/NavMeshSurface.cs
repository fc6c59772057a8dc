// Stand-in for Unity.AI.Navigation.NavMeshSurface: a navmesh built over an area; nothing is baked here.
using UnityEngine;

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : MonoBehaviour
    {
    }
}
