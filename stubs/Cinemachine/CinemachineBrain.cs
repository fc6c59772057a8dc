// Stand-in for Cinemachine.CinemachineBrain: registers itself while enabled and names its camera; it moves no camera.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
        public Camera OutputCamera => GetComponent<Camera>();

        private void OnEnable() => CinemachineCore.Instance.AddActiveBrain(this);

        private void OnDisable() => CinemachineCore.Instance.RemoveActiveBrain(this);
    }
}
