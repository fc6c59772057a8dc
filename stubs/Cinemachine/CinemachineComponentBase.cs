// Stand-in for Cinemachine.CinemachineComponentBase: a pipeline stage of a virtual camera, reading its targets
// from the virtual camera it belongs to.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
        private CinemachineVirtualCamera VirtualCamera => GetComponentInParent<CinemachineVirtualCamera>();

        public Transform FollowTarget => VirtualCamera?.Follow;

        public Transform LookAtTarget => VirtualCamera?.LookAt;

        public Vector3 FollowTargetPosition => FollowTarget != null ? FollowTarget.position : Vector3.zero;

        public Quaternion FollowTargetRotation => FollowTarget != null ? FollowTarget.rotation : Quaternion.identity;

        public abstract bool IsValid { get; }

        public abstract CinemachineCore.Stage Stage { get; }

        public abstract void MutateCameraState(ref CameraState curState, float deltaTime);
    }
}
