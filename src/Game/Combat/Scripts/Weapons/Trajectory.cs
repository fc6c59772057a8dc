/*
 * Computes a ballistic launch from From that climbs Height above it along the anti-gravity axis
 * and lands on To, and samples points along that arc. Calculate returns velocity scaled by
 * 1/fixedDeltaTime. GetPoints and GetPointsNonAlloc multiply their force argument by
 * fixedDeltaTime, so Calculate's result is the input they expect. GetDuration repeats Calculate's
 * derivation step by step, so a change to one must be mirrored in the other.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons
{
    public class Trajectory
    {
        /// <summary>
        /// Apex height above From along the anti-gravity axis; for the climb it is clamped at 0.
        /// </summary>
        public float Height { get; set; }

        public Vector3 From { get; set; }

        public Vector3 To { get; set; }

        /// <summary>
        /// Acceleration used by Calculate and GetDuration; GetPoints and GetPointsNonAlloc sample
        /// with Physics.gravity instead.
        /// </summary>
        public Vector3 Gravity { get; set; }

        /// <summary>
        /// Example: with Gravity (0,-9.81,0), fixedDeltaTime 0.02, Height 2 and To 10 m ahead on
        /// level ground, the climb and the fall each take about 0.64 s. The result is about (391,
        /// 318, 0), which times 0.02 gives a launch velocity near (7.8, 6.4, 0) m/s.
        /// </summary>
        public Vector3 Calculate()
        {
            Vector3 gravityDir = -Gravity.normalized;
            float gravityMagnitude = Gravity.magnitude;

            // convert to frame-space (m/tick instead of m/s)
            float tickSeconds = Time.fixedDeltaTime;
            float tickSecondsSquared = tickSeconds * tickSeconds;
            Vector3 gravityFrame = Gravity * tickSecondsSquared;
            float gravityMagnitudeFrame = gravityFrame.magnitude;

            // displacement = initialVelocity * time + 0.5 * acceleration * time^2
            Vector3 displacement = To - From;

            // Height of the target above From along the anti-gravity axis.
            float displacementGravity = Vector3.Dot(displacement, gravityDir);

            // How far the apex sits above the target, which is the fall distance after the apex.
            float heightGravity = Height - displacementGravity;

            float distanceToApex = Mathf.Clamp(Height, 0, float.MaxValue);
            float heightError = heightGravity;

            // When the target is above the planned apex, the climb is extended to the target's
            // height and there is no fall. Example: Height 2 with a target 5 up gives heightError
            // -3, a climb of 5 and a fall of 0.
            if (heightError < 0)
            {
                distanceToApex -= heightError;
                heightGravity = 0;
            }

            // Per-tick upward speed for the climb: sqrt(2·g·d) plus half a tick of gravity, all in
            // per-tick units.
            float initialGravityVelocity = CalcVerticalVelocity(distanceToApex, -gravityMagnitudeFrame);
            // Removing that half tick and dividing by g·dt turns the speed back into seconds,
            // equal to sqrt(2·d/g).
            var timeToApex = (initialGravityVelocity - gravityMagnitudeFrame / 2) / (gravityMagnitude * tickSeconds);

            // Free-fall time from the apex down to the target, sqrt(2·h/g) seconds.
            var timeToLand = Mathf.Sqrt(heightGravity / (gravityMagnitude / 2));

            // The horizontal part is taken on the world horizontal plane (normal Vector3.up) and
            // covered at constant speed over the whole flight.
            Vector3 horizontalDisplacement = Vector3.ProjectOnPlane(displacement, Vector3.up);

            // Dividing by tick-squared and by tick seconds leaves both parts scaled by 1/dt
            // relative to m/s.
            Vector3 velocity =
                gravityDir * (initialGravityVelocity / tickSecondsSquared) +
                horizontalDisplacement / ((timeToApex + timeToLand) * tickSeconds);

            return velocity;
        }

        /// <summary>
        /// Total flight time in seconds, climb plus fall, built from the same steps as Calculate.
        /// </summary>
        public float GetDuration()
        {
            Vector3 gravityDir = -Gravity.normalized;
            float gravityMagnitude = Gravity.magnitude;
            
            float tickSeconds = Time.fixedDeltaTime;
            float tickSecondsSquared = tickSeconds * tickSeconds;
            Vector3 gravityFrame = Gravity * tickSecondsSquared;
            float gravityMagnitudeFrame = gravityFrame.magnitude;
            
            Vector3 displacement = To - From;
            
            float displacementGravity = Vector3.Dot(displacement, gravityDir);
            
            float heightGravity = Height - displacementGravity;

            float distanceToApex = Mathf.Clamp(Height, 0, float.MaxValue);
            float heightError = heightGravity;

            if (heightError < 0)
            {
                distanceToApex -= heightError;
                heightGravity = 0;
            }

            float initialGravityVelocity = CalcVerticalVelocity(distanceToApex, -gravityMagnitudeFrame);
            
            var timeToApex = (initialGravityVelocity - gravityMagnitudeFrame / 2) / (gravityMagnitude * tickSeconds);
            var timeToLand = Mathf.Sqrt(heightGravity / (gravityMagnitude / 2));

            return timeToApex + timeToLand;
        }

        /// <summary>
        /// Returns maxSteps + 1 points evenly spaced in time, with index 0 at From. Because steps
        /// is ticks per sample, t equals duration·i/maxSteps: a 1.28 s flight with maxSteps 10 is
        /// sampled every 0.128 s, and the last point sits at the full duration.
        /// </summary>
        public Vector3[] GetPoints(Vector3 force, int maxSteps)
        {
            Vector3[] positions = new Vector3[maxSteps + 1];
            var duration = GetDuration();
            float dt = Time.fixedDeltaTime;
            float steps = duration / dt / maxSteps;
            // force is expected in Calculate's scale, so multiplying by dt gives velocity in m/s.
            Vector3 velocity = force * dt;
            Vector3 acceleration = Physics.gravity;

            positions[0] = From;
            
            for (var i = 1; i <= maxSteps; i++)
            {
                float t = dt * steps * i;

                Vector3 position = From + PositionInTime(velocity, t, acceleration);
                positions[i] = position;
            }

            return positions;
        }

        /// <summary>
        /// Fills the caller's array in place. Samples are spaced by the duration divided by its
        /// Length, and the loop stops before index Length, so with Length 10 the last entry is at
        /// 0.9 of the duration.
        /// </summary>
        public void GetPointsNonAlloc(ref Vector3[] result, Vector3 force)
        {
            int maxSteps = result.Length;
            var duration = GetDuration();
            float dt = Time.fixedDeltaTime;
            float steps = duration / dt / maxSteps;
            Vector3 velocity = force * dt;
            Vector3 acceleration = Physics.gravity;

            result[0] = From;
            for (var i = 1; i < maxSteps; i++)
            {
                float t = dt * steps * i;

                Vector3 position = From + PositionInTime(velocity, t, acceleration);
                result[i] = position;
            }
        }

        private static Vector3 PositionInTime(Vector3 velocity, float time, Vector3 acceleration)
        {
            return velocity * time + acceleration * (0.5f * (time * time));
        }

        /// <summary>
        /// gravity is passed in negative, so -2·gravity·distance under the root is positive, and
        /// subtracting gravity·0.5 adds half a tick of gravity.
        /// </summary>
        private static float CalcVerticalVelocity(float distance, float gravity)
        {
            return Mathf.Sqrt(-2 * gravity * distance) - gravity * 0.5f;
        }
        
        /// <summary>
        /// Lets callers write if (trajectory) as a null check; the != here compares references,
        /// because Trajectory defines no == operator.
        /// </summary>
        public static implicit operator bool(Trajectory trajectory) => trajectory != null;
    }
}
