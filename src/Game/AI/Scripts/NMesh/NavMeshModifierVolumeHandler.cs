/*
 * Has no behaviour of its own. It requires a NavMeshModifierVolume on the same GameObject.
 */
using Oblelin.Engine.Events;
using Fracturing;
using UnityEngine;
using Unity.AI.Navigation;

namespace Game.AI.Scripts.NMesh
{
    [RequireComponent(typeof(NavMeshModifierVolume))]
    public class NavMeshModifierVolumeHandler : MonoBehaviour
    {

    }
}
