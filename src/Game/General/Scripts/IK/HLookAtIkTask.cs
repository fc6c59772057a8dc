/*
 * Turns each bone about the world up axis by an angle scaled by its normalized weight times the
 * task weight. The target is kept at its current horizontal distance from the bone and placed on
 * the origin's forward ray.
 */
namespace Game.General.Scripts.IK
{
    using System;
    using Cinemachine.Utility;
    using UnityEngine;

    [Serializable]
    public class HLookAtIkTask : IkTask
    {
        public Vector3 Target { get; set; }
        public Transform Origin { get; set; }

        protected override void Handle()
        {
            for (int i = 0; i < Bones.Length; i++)
            {
                IKBone bone = Bones[i];
                float weight = Weights[i] * Weight;

                // The angle is recomputed from the bone's current pose on every call, so each
                // iteration starts from the previous turn.
                float angle = CalcAngle(Target, bone.Transform, Origin) * weight;

                bone.Transform.RotateAround(bone.Transform.position, Vector3.up, angle);
            }
        }

        private static float CalcAngle(Vector3 targetPoint, Transform boneTransform, Transform originTransform)
        {
            Vector3 bonePos = boneTransform.position;
            Vector3 originForward = originTransform.forward;
            Vector3 originPos = originTransform.position;

            Vector3 boneToTarget = (targetPoint - bonePos).ProjectOntoPlane(Vector3.up);
            Vector3 originToBone = (bonePos - originPos).ProjectOntoPlane(Vector3.up);

            // All angles are measured in the horizontal plane. initialAngle is the current turn
            // from the bone-to-target direction to the bone-to-origin direction.
            float initialAngle = Vector3.SignedAngle(boneToTarget.normalized, -originToBone.normalized, Vector3.up);

            Vector3 a = originToBone.normalized;
            Vector3 b = originForward.ProjectOntoPlane(Vector3.up).normalized;
            float angleDiff = Vector3.SignedAngle(a, b, Vector3.up);

            float a1 = boneToTarget.magnitude;
            float b1 = originToBone.magnitude;
            float angleSign = Mathf.Sign(angleDiff);

            // Uses the law of sines in the triangle made by the origin, the bone and the
            // forward-ray point at target distance. For example, a bone 1 from the origin and 30°
            // off forward, with the target 2 away, gives asin(0.25) ≈ 14.5°, so the angle at the
            // bone is 180 − 14.5 − 30 ≈ 135.5°.
            float asin = Mathf.Asin(b1 * Mathf.Sin(angleDiff * Mathf.Deg2Rad) / a1) * Mathf.Rad2Deg;
            float angle = 180 - Mathf.Abs(asin) - Mathf.Abs(angleDiff); // верных 2 угла,легко вычислить третий

            // NaN arises when the sine ratio leaves [-1, 1] or the target distance is zero. In
            // that case the bone is left unturned.
            if (float.IsNaN(asin)) return 0;
            angle *= angleSign;
            angle -= initialAngle;
            return angle;
        }
    }
}
