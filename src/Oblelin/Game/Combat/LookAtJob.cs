/*
 * Animation job that rotates one joint each frame so a chosen local axis turns toward a world
 * target. The turn angle is clamped between a minimum and maximum in degrees. A target of positive
 * infinity disables it.
 */
using UnityEngine;
using UnityEngine.Animations;

using Oblelin.Engine;

namespace Oblelin.Game.Combat
{
    public struct LookAtJob : IAnimationJob
    {
        public TransformStreamHandle Joint;
        public Vector3 Target;
        public Vector3 Axis;
        public float MinAngle;
        public float MaxAngle;

        public void ProcessRootMotion(AnimationStream stream) { }

        public void ProcessAnimation(AnimationStream stream)
        {
            // Positive infinity marks "no target" and leaves the animated pose untouched.
            if (Target.Equals(Vector3.positiveInfinity))
            {
                return;
            }

            Solve(stream, Joint, Target, Axis, MinAngle, MaxAngle);
        }

        static void Solve(AnimationStream stream, TransformStreamHandle joint, Vector3 target, Vector3 jointAxis, float minAngle, float maxAngle)
        {
            var prepositionRot = joint.GetPosition(stream);
            var prerotation = joint.GetRotation(stream);
            var normal = prerotation * jointAxis;
            var direction = target - prepositionRot;
            var axis = Vector3.Cross(normal, direction).normalized;

            // Rotates about the axis perpendicular to the joint's current aim and the target
            // direction, by the clamped angle between them; e.g. with limits 30 to 60, a 90 degree
            // gap turns only 60.
            prerotation = Quaternion.AngleAxis(Mathf.Clamp(Vector3.Angle(normal, direction), minAngle, maxAngle), axis) * prerotation;

            joint.SetRotation(stream, prerotation);
        }
    }
}
