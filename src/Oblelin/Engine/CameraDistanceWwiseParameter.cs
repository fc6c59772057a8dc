/*
 * Each late frame, sets a global Wwise RTPC to the distance between the listener transform and the
 * camera. If no camera is assigned, it adopts OblelinAudioCamera's instance once one exists, and
 * it does nothing until both transforms are present.
 */
using UnityEngine;

namespace Oblelin.Engine
{
    public class CameraDistanceWwiseParameter : MonoBehaviour
    {
        [SerializeField] private AK.Wwise.RTPC m_parameter;
        [SerializeField] private Transform m_listenerTransform;
        [SerializeField] private Transform m_camera;
        private void LateUpdate()
        {
            if (m_camera == null)
            {
                var camera = OblelinAudioCamera.Instance;
                if (camera != null)
                {
                    m_camera = camera.transform;
                }
            }

            if (m_camera == null || m_listenerTransform == null)
            {
                return;
            }

            var distance = Vector3.Distance(m_listenerTransform.position, m_camera.position);
            m_parameter.SetGlobalValue(distance);
        }
    }
}
