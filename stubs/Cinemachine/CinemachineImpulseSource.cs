// Stand-in for Cinemachine.CinemachineImpulseSource: a camera-shake emitter; nothing shakes.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineImpulseSource : MonoBehaviour
    {
        public void GenerateImpulse(float force)
        {
        }
    }
}
