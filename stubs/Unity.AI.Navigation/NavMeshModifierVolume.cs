// Stand-in for Unity.AI.Navigation.NavMeshModifierVolume: a box changing the navmesh area inside it.
using UnityEngine;

namespace Unity.AI.Navigation
{
    public class NavMeshModifierVolume : MonoBehaviour
    {
    }
}
