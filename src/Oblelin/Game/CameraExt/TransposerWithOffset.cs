/*
 * Places the camera in the Body stage at a fixed height above the follow target, at a horizontal
 * distance set by an elevation angle. That offset is then swung around the world Y axis;
 * orientation is never changed.
 */
using Cinemachine;
using UnityEngine;

namespace Oblelin.Game.CameraExt
{
    [ExecuteInEditMode]
    public class TransposerWithOffset : CinemachineComponentBase
    {
        public override bool IsValid => enabled && FollowTarget != null;

        public override CinemachineCore.Stage Stage
        {
            get
            {
                return CinemachineCore.Stage.Body;
            }
        }
        
        public float Height
        {
            get => m_height;
            set => m_height = value;
        }

        public float Angle
        {
            get => m_angle;
            // The clamp keeps the tangent in MutateCameraState finite and non-zero. Height, by
            // contrast, is stored without limits.
            set => m_angle = Mathf.Clamp(value, 0.0001f, 89.0f);
        }
        
        [SerializeField, Tooltip("Y offset from the target")]
        private float m_height;
        
        [SerializeField, Tooltip("Angle between Y axis and camera forward vector (in degrees)"), Range(0.0001f, 89.0f)]
        private float m_angle;
        
        [SerializeField, Tooltip("Camera rotation angle around Y axis (in degrees)")]
        private float m_offsetAngle;

        public override void MutateCameraState(ref CameraState curState, float deltaTime)
        {
            if (FollowTarget == null)
            {
                return;
            }

            // Horizontal distance is height / tan(angle). Height 10 at 45 degrees gives 10, so the
            // offset is (10, 10, 0), and an offset angle of 90 turns it into (0, 10, -10).
            float cameraProjection = m_height / Mathf.Tan(m_angle * Mathf.Deg2Rad);
            Vector3 position = new Vector3(cameraProjection, m_height, 0.0f);
            Vector3 rotatedPosition = Quaternion.Euler(0.0f, m_offsetAngle, 0.0f) * position;
            curState.RawPosition = FollowTarget.position + rotatedPosition;
        }

        private void OnValidate()
        {
            // % keeps the sign, so -450 becomes -90.
            m_offsetAngle %= 360.0f;
            m_angle = Mathf.Clamp(m_angle, 0.0001f, 89.0f);
        }
    }
}
