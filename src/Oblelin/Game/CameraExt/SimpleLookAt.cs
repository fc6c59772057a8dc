/*
 * Aims the camera at its look-at target in the Aim stage. It then moves the camera back along a
 * ray from the target so the target sits at a chosen viewport offset. MutateCameraState sets
 * RawOrientation first, because CalcualteDirectionToCamera reads the orientation to turn the
 * anchor into a world direction. The ray is then cut by a horizontal plane through the current
 * camera position, so the camera keeps its height.
 */
using Cinemachine;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Oblelin.Game.CameraExt
{
    [ExecuteInEditMode]
    public class SimpleLookAt : CinemachineComponentBase
    {
        public override bool IsValid => enabled && LookAtTarget != null;

        public override CinemachineCore.Stage Stage
        {
            get
            {
                return CinemachineCore.Stage.Aim;
            }
        }

        /// <summary>
        /// Read as x and y in normalized device units. (0, 0) keeps the target centred, and a
        /// positive x places it right of centre because the camera moves to the opposite side.
        /// </summary>
        [SerializeField, Tooltip("Target offset that shifts target from center to a side in a distance independent way")]
        private Vector2 m_targetViewportAnchor;
        
        public override void MutateCameraState(ref CameraState curState, float deltaTime)
        {
            if (!curState.HasLookAt)
            {
                return;
            }

            Vector3 lookAtDirection = (curState.ReferenceLookAt - curState.CorrectedPosition);
            if (lookAtDirection.magnitude < 0.0001f)
            {
                return;
            }

            // Looking almost straight along the up vector makes LookRotation degenerate, so a
            // plain rotation from forward is used instead.
            if(Vector3.Cross(lookAtDirection.normalized, curState.ReferenceUp).magnitude < 0.0001f)
            {
                curState.RawOrientation = Quaternion.FromToRotation(Vector3.forward, lookAtDirection);
            }
            else
            {
                curState.RawOrientation = Quaternion.LookRotation(lookAtDirection, curState.ReferenceUp);
            }

            Vector3 direction = CalcualteDirectionToCamera(curState);
            
            Plane plane = new Plane(Vector3.up, curState.CorrectedPosition);
            Ray ray = new Ray(curState.ReferenceLookAt, direction);
            if (!plane.Raycast(ray, out float distance) && distance == 0f)
            {
                // Parallel ray: keep the current distance to the target.
                distance = lookAtDirection.magnitude;
            }
            Vector3 pos = ray.GetPoint(distance);
            curState.RawPosition = pos;
        }

        private Vector3 CalcualteDirectionToCamera(CameraState curState)
        {
            Matrix4x4 m = Matrix4x4.Perspective(curState.Lens.FieldOfView, curState.Lens.Aspect, curState.Lens.NearClipPlane, curState.Lens.FarClipPlane);
            // Negating gives z = -1, which is the near plane, and puts the camera on the side
            // opposite the anchor. With the anchor at (0, 0) the result is the camera's backward
            // vector.
            Vector3 target = new Vector3(m_targetViewportAnchor.x, m_targetViewportAnchor.y, 1.0f) * -1.0f;
            Vector3 dirInCameraSpace = m.inverse.MultiplyPoint(target);
            dirInCameraSpace = curState.CorrectedOrientation * dirInCameraSpace.normalized;
            return dirInCameraSpace;
        }
    }
}
