/*
 * Publishes the enabled audio camera through a static Instance and dispatches created and
 * destroyed events. On disable it clears Instance only if Instance still points to this camera, so
 * a camera enabled later keeps the slot.
 */
using UnityEngine;
using Oblelin.Engine.Events;

namespace Oblelin.Engine
{
    [RequireComponent(typeof(Camera))]
    public class OblelinAudioCamera : MonoBehaviour
    {
        private Camera m_camera;
        private static Camera m_instance;
        public static Camera Instance => m_instance;
        private void OnEnable()
        {
            m_camera = GetComponent<Camera>();
            m_instance = m_camera;
            EventBus.Dispatch(AudioSystemEvents.CAMERA_CREATED, m_camera);
        }
        private void OnDisable()
        {
            if (m_instance == m_camera)
            {
                m_instance = null;
            }
            EventBus.Dispatch(AudioSystemEvents.CAMERA_DESTROYED, m_camera);
        }
    }
}
