/*
 * Tracks the single enabled cinematic camera in the static Current property. A second camera
 * enabled while one is registered only logs an error and is not recorded; disabling clears Current
 * only when it holds this camera, otherwise it logs the order error.
 */
using UnityEngine;

namespace Oblelin.Game.Cinematic
{
    [RequireComponent(typeof(Camera))]
    public class SlateCinematicCameraLogic : MonoBehaviour
    {
        public static Camera Current { get; private set; }

        private Camera m_camera;

        private void OnEnable()
        {
            if(Current != null)
            {
                Debug.LogError("MUST BE only one cinematic camera. " + gameObject.name + "/" + Current.gameObject.name);
                return;
            }

            m_camera = GetComponent<Camera>();
            Current = m_camera;
        }

        private void OnDisable()
        {
            if(Current != m_camera)
            {
                Debug.LogError("INVALID cinematic camera on and off order");
                return;
            }

            Current = null;
        }
    }
}
