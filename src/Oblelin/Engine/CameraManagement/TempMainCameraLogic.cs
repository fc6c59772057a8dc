/*
 * While enabled, keeps this object's camera the only one rendering. OnEnable turns off every other
 * active camera and its UI raycaster and records each one. OnDisable turns the recorded cameras
 * back on and clears the list. The list is the only state the two callbacks share, so cameras that
 * were already off when this was enabled stay off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Cinemachine;
using System.Collections.Generic;

namespace Oblelin.Engine.CameraManagement
{
    /// <summary>
    /// This component ensure only one camera is enabled.
    /// </summary>
    [RequireComponent(typeof(CinemachineBrain))]
    public class TempMainCameraLogic : MonoBehaviour
    {
        private List<Camera> m_cameras = new List<Camera>();

        private Camera m_camera;

        private void Awake() => m_camera = GetComponent<Camera>();

        private void OnEnable()
        {
            foreach (var camera in Camera.allCameras)
            {
                if (camera == m_camera || !camera.isActiveAndEnabled) continue;
      
                m_cameras.Add(camera);
                camera.enabled = false;

                if (camera.TryGetComponent(out BaseRaycaster raycaster))
                {
                    raycaster.enabled = false;
                }
            }
        }

        private void OnDisable()
        {
            foreach (var camera in m_cameras)
            {
                // A camera destroyed while this component was enabled compares equal to null and
                // is skipped.
                if (camera == null) continue;

                camera.enabled = true;

                if (camera.TryGetComponent(out BaseRaycaster raycaster))
                {
                    raycaster.enabled = true;
                }
            }

            m_cameras.Clear();
        }
    }
}
