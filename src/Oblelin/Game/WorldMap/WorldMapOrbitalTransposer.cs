/*
 * Cinemachine Body-stage component that places the virtual camera on an orbit around the follow
 * target, using spherical coordinates in degrees (x polar, y azimuth). Each MutateCameraState step
 * adds the angular velocity set through SetAngularVelocity and clamps the polar angle. It then
 * places the camera at a point on a sphere around the target, pushed outward by the surface
 * distance plus offset, adds a rotated translation offset and damps the velocity. CenterOn and
 * CenterOnByDuration instead tween the coordinates with DOTween. Starting a tween clears the
 * velocity, and the tween is killed on destroy.
 */
using Cinemachine;
using Oblelin.Engine.Geometry;
using DG.Tweening;
using UnityEngine;
using Oblelin.Engine;

namespace Oblelin.Game.WorldMap
{
    public class WorldMapOrbitalTransposer : CinemachineComponentBase
    {
        //=========================================
        // Serialized members

        [SerializeField]
        private float m_sphereSize = 1.0f;

        [SerializeField]
        private float m_distanceFromSurface = 1.0f;

        [SerializeField]
        private Vector2 m_defaultCoordinates;

        [SerializeField]
        private float m_minPolarAngle = 10;

        [SerializeField]
        private float m_maxPolarAngle = 170;

        /// <summary>
        /// Per-second damping factor applied to the angular velocity at the end of each frame.
        /// </summary>
        [SerializeField]
        private float m_drag = 1.0f;

        /// <summary>
        /// When false, SetAngularVelocity is ignored while a centering tween is running.
        /// </summary>
        [SerializeField]
        private bool m_allowCancelTween;

        [SerializeField]
        [Tooltip("Current spherical coordinates (x=Polar,y=Azimuth) (degree)")]
        private Vector2 m_currentSphericCoordinates = new Vector2(90, 0);

        [SerializeField]
        private float m_yawAngle;

        [SerializeField]
        private Vector3 m_translationOffset = Vector3.zero;

        //=========================================
        // Private instance members

        private static readonly Vector3 CorrectRotation = new Vector3(90, 0, 180);
        /// <summary>
        /// Degrees per second added to the spherical coordinates each frame; zeroed by every
        /// centering call and by SetPosition.
        /// </summary>
        private Vector2 m_angularVelocity = Vector2.zero;
        private Tween m_centeringTween;
        /// <summary>
        /// Extra distance added to m_distanceFromSurface through TotalDistance; set by
        /// SetDistanceOffset.
        /// </summary>
        private float m_distanceOffset;
        [SerializeField]
        private float m_angleOffset;

        //=========================================
        // Public members
        public override bool IsValid => true;

        public override CinemachineCore.Stage Stage => CinemachineCore.Stage.Body;

        public Vector2 CurrentSphericCoordinates => m_currentSphericCoordinates;

        /// <summary>
        /// Example: surface distance 1 and offset 0.5 put the camera 1.5 units out along the
        /// outward direction.
        /// </summary>
        private float TotalDistance => m_distanceFromSurface + m_distanceOffset;

        [SerializeField]
        private bool m_takeObjectRotationIntoAccount;

        /// <summary>
        /// Every enable resets the orbit to m_defaultCoordinates, discarding the previous position.
        /// </summary>
        private void OnEnable()
        {
            m_currentSphericCoordinates = m_defaultCoordinates;
        }

        /// <summary>
        /// Uses the polar angle as the Euler X and the azimuth as the Euler Y angle, then
        /// multiplies in a tilt of m_angleOffset degrees around X; with
        /// m_takeObjectRotationIntoAccount the target's own Euler angles are added first and
        /// wrapped with % 360.
        /// </summary>
        private Quaternion GetDirectionRotation()
        {
            var angleOffset = Quaternion.Euler(m_angleOffset, 0, 0);

            Vector2 coord = m_currentSphericCoordinates;
            if (m_takeObjectRotationIntoAccount)
            {
                var eulerAngles = FollowTargetRotation.eulerAngles;
                coord.x = (coord.x + eulerAngles.x) % 360;
                coord.y = (coord.y + eulerAngles.y) % 360;
            }

            return Quaternion.Euler(coord.x, coord.y, 0) * angleOffset;
        }

        /// <summary>
        /// Direction rotation combined with the fixed CorrectRotation and then m_yawAngle degrees
        /// around Z; MutateCameraState does not call it.
        /// </summary>
        public Quaternion GetDirectRotationModified()
        {
            return GetDirectionRotation()
                   * Quaternion.Euler(CorrectRotation)
                   * Quaternion.Euler(0, 0, m_yawAngle);
        }

        public override void MutateCameraState(ref CameraState curState, float deltaTime)
        {
            Sphere sphace = new Sphere(FollowTargetPosition, m_sphereSize);


            // Apply movement
            m_currentSphericCoordinates += m_angularVelocity * deltaTime;
            // Only the polar angle is clamped; the azimuth can grow or shrink past 360 without
            // wrapping.
            m_currentSphericCoordinates.x = Mathf.Clamp(m_currentSphericCoordinates.x, m_minPolarAngle, m_maxPolarAngle);


            var directionRotation = GetDirectionRotation();
            // The rotated up vector is the outward direction that pushes the camera away from the
            // sphere point.
            var directionOnTarget = directionRotation * Vector3.up;

            // Same target-rotation adjustment as in GetDirectionRotation, so the sphere point and
            // the outward direction use matching angles.
            Vector2 coord = m_currentSphericCoordinates;
            if (m_takeObjectRotationIntoAccount)
            {
                var eulerAngles = FollowTargetRotation.eulerAngles;
                coord.x = (coord.x + eulerAngles.x) % 360;
                coord.y = (coord.y + eulerAngles.y) % 360;
            }

            var cameraPos = sphace.GetPoint(coord) + directionOnTarget * TotalDistance;

            curState.RawPosition = cameraPos;

            //walk through the defined leftright translation and apply the rotation
            curState.RawPosition += directionRotation * Quaternion.Euler(CorrectRotation) *
                                    m_translationOffset;

            // Example: with drag 1 and a 0.02 s frame, the velocity keeps 98% of its value this
            // frame.
            m_angularVelocity -= m_angularVelocity * m_drag * deltaTime;
        }

        /// <summary>
        /// If the tween is allowed to be cancelled, it is killed here so direct input takes over.
        /// </summary>
        public void SetAngularVelocity(Vector2 angularVelocity)
        {
            if (m_centeringTween != null && m_centeringTween.active && m_allowCancelTween == false)
                return;

            if (m_centeringTween != null && m_centeringTween.active)
                m_centeringTween.Kill();

            m_angularVelocity = angularVelocity;
        }

        public Tween CenterOn(Vector2 sphericalCoordinate, float speed)
        {
            // Duration is distance divided by speed. A speed of 0 gives duration 0, and the tween
            // is then completed at once, so the camera snaps.
            float distance = Vector2Extensions.SphericDistance(sphericalCoordinate, m_currentSphericCoordinates);
            var duration = speed == 0.0f ? 0.0f : distance / speed;

            sphericalCoordinate.x = Mathf.Clamp(sphericalCoordinate.x, m_minPolarAngle, m_maxPolarAngle);
            // Example: current azimuth 350 and target 10 give DeltaAngle 20, so the tween goes to
            // 370 and turns 20 degrees forward instead of 340 back.
            float deltaAngle = Mathf.DeltaAngle(m_currentSphericCoordinates.y, sphericalCoordinate.y);
            Vector2 moveVector = new Vector2(sphericalCoordinate.x, m_currentSphericCoordinates.y + deltaAngle);

            // The previous tween is killed and the velocity zeroed so neither fights the new
            // centering.
            m_centeringTween?.Kill();
            m_angularVelocity = Vector2.zero;
            m_centeringTween = DOTween.To(() => m_currentSphericCoordinates, x => m_currentSphericCoordinates = x, moveVector, duration);
            if (Mathf.Approximately(duration, 0.0f))
                m_centeringTween.Complete();
            return m_centeringTween;
        }

        /// <summary>
        /// Same as CenterOn, but the duration is given directly instead of derived from distance
        /// and speed.
        /// </summary>
        public Tween CenterOnByDuration(Vector2 sphericalCoordinate, float duration)
        {
            sphericalCoordinate.x = Mathf.Clamp(sphericalCoordinate.x, m_minPolarAngle, m_maxPolarAngle);
            float deltaAngle = Mathf.DeltaAngle(m_currentSphericCoordinates.y, sphericalCoordinate.y);

            Vector2 moveVector = new Vector2(sphericalCoordinate.x, m_currentSphericCoordinates.y + deltaAngle);

            m_centeringTween?.Kill();
            m_angularVelocity = Vector2.zero;
            m_centeringTween = DOTween.To(() => m_currentSphericCoordinates, x => m_currentSphericCoordinates = x, moveVector, duration);
            if (Mathf.Approximately(duration, 0.0f))
                m_centeringTween.Complete();
            return m_centeringTween;
        }

        /// <summary>
        /// Jumps at once without clamping the polar angle; the next MutateCameraState clamps it.
        /// </summary>
        public void SetPosition(Vector2 sphericalCoordinate)
        {
            m_currentSphericCoordinates = sphericalCoordinate;
            m_angularVelocity = Vector2.zero;
        }

        public void SetDistanceOffset(float offset)
        {
            m_distanceOffset = offset;
        }

        public void SetAngleOffset(float offset)
        {
            m_angleOffset = offset;
        }

        public void SetTranslationOffset(Vector3 offset)
        {
            m_translationOffset = offset;
        }

        /// <summary>
        /// Kills the tween so its setter stops writing into a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            m_centeringTween?.Kill();
        }
    }
}
