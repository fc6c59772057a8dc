// Stand-in for Cinemachine.CinemachineVirtualCamera: keeps its follow and look-at targets and its lens; its
// state is read from its own transform and settings, and no camera is moved.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform m_LookAt;
        public Transform m_Follow;
        public LensSettings m_Lens = new LensSettings { FieldOfView = 60f, NearClipPlane = 0.3f, FarClipPlane = 1000f, Aspect = 1f };

        public Transform LookAt
        {
            get => m_LookAt;
            set => m_LookAt = value;
        }

        public Transform Follow
        {
            get => m_Follow;
            set => m_Follow = value;
        }

        public CameraState State { get; private set; }

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>();

        public void UpdateCameraState(Vector3 worldUp, float deltaTime)
        {
            State = new CameraState
            {
                Lens = m_Lens,
                ReferenceUp = worldUp,
                ReferenceLookAt = m_LookAt != null ? m_LookAt.position : Vector3.zero,
                HasLookAt = m_LookAt != null,
                RawPosition = transform.position,
                RawOrientation = transform.rotation
            };
        }
    }
}
