/*
 * Holds yaw, pitch and roll in degrees as a serializable value type. It converts to and from a
 * direction vector and does per-axis angle arithmetic; the player's movement code uses it to get a
 * yaw from a direction. From builds yaw and pitch from a vector with roll set to zero, and
 * ToVector goes back using its own sine/cosine approximation. Lerp, Diff and RInterpTo take the
 * short way round on each axis through Mathf.DeltaAngle, while +, - and * work on the raw values
 * without wrapping. Equality compares exact floats.
 */
using System;
using UnityEngine;

namespace Game.General.Scripts.Player {
    /// <summary>
    /// Implements a container for rotation information.
    ///
    /// All rotation values are stored in degrees.
    /// </summary>
    [Serializable]
    public struct Rotator {
        [SerializeField]
        private float m_yaw;

        [SerializeField]
        private float m_pitch;

        [SerializeField]
        private float m_roll;

        public float Yaw {
            get => m_yaw;
            set => m_yaw = value;
        }

        public float Pitch {
            get => m_pitch;
            set => m_pitch = value;
        }

        public float Roll {
            get => m_roll;
            set => m_roll = value;
        }

        /// <summary>
        /// Creates and initializes a new instance.
        /// </summary>
        /// <param name="yaw">Rotation around up axis in degrees.</param>
        /// <param name="pitch">Rotation around right axis in degrees.</param>
        /// <param name="roll">Rotation around forward axis in degrees.</param>
        public Rotator(float yaw, float pitch, float roll) {
            m_yaw = yaw;
            m_pitch = pitch;
            m_roll = roll;
        }

        /// <summary>
        /// Gets unit vector.
        /// </summary>
        public Vector3 ToVector() {
            // C#'s % keeps the sign, so -450 becomes -90 before the conversion to radians.
            float pitch = Pitch % 360.0f * (float) (Math.PI / 180.0);
            float yaw = Yaw % 360.0f * (float) (Math.PI / 180.0);
            SinCos(out float sp, out float cp, pitch);
            SinCos(out float sy, out float cy, yaw);
            
            // Yaw 0 and pitch 0 give (0, 0, 1), and yaw 90 gives (1, 0, 0), which matches the
            // Atan2(x, z) used in From.
            return new Vector3(cp * sy, sp, cp * cy);
        }
        
        /// <summary>
        /// Converts the rotator into a normalized representation.
        /// </summary>
        public Rotator Normalized() {
            // The result lies in (-360, 360), not in [0, 360): 370 becomes 10 but -30 stays -30.
            return new Rotator(Yaw % 360.0f, Pitch % 360.0f, Roll % 360.0f);
        }
        
        public static Rotator operator +(Rotator a, Rotator b) {
            return new Rotator(a.Yaw + b.Yaw, a.Pitch + b.Pitch, a.Roll + b.Roll);
        }
        
        
        public static Rotator operator -(Rotator a, Rotator b) {
            return new Rotator(a.Yaw - b.Yaw, a.Pitch - b.Pitch, a.Roll - b.Roll);
        }
        
        public static Rotator operator *(Rotator a, float scale) {
            return new Rotator(a.Yaw * scale, a.Pitch * scale, a.Roll * scale);
        }
        
        /// <summary>
        /// An exact float match on each axis, so 0 and 360 count as different.
        /// </summary>
        public static bool operator ==(Rotator a, Rotator b) {
            return (a.Pitch == b.Pitch)
                   && (a.Yaw == b.Yaw)
                   && (a.Roll == b.Roll);
        }
        
        public static bool operator !=(Rotator a, Rotator b) {
            return (a.Pitch != b.Pitch)
                   || (a.Yaw != b.Yaw)
                   || (a.Roll != b.Roll);
        }

        /// <summary>
        /// A speed of zero or less snaps straight to the target. For example, from 0 toward 10 with
        /// speed 5 and deltaTime 0.1 the step is half the gap, giving 5; once deltaTime × speed
        /// reaches 1, the target is reached.
        /// </summary>
        public static float FInterpTo(float current, float target, float speed, float deltaTime) {
            if (speed <= 0.0) {
                return target;
            }

            float distance = (target - current) * Mathf.Clamp(deltaTime * speed, 0.0f, 1.0f);
            return (current + distance);
        }

        public static Rotator Diff(Rotator from, Rotator to) {
            // Each axis becomes a value in [-180, 180]; from 350 to 10 gives 20.
            float yaw = Mathf.DeltaAngle(@from.Yaw, to.Yaw);
            float pitch = Mathf.DeltaAngle(@from.Pitch, to.Pitch);
            float roll = Mathf.DeltaAngle(@from.Roll, to.Roll);
            return new Rotator(yaw, pitch, roll).Normalized();
        }
        
        public static Rotator Lerp(Rotator Current, Rotator Target, float alpha) {
            // From 350 toward 10 with alpha 0.5, the result is 350 + 20 × 0.5 = 360, which
            // normalizes to 0.
            float yaw = Current.Yaw + Mathf.DeltaAngle(Current.Yaw, Target.Yaw) * alpha;
            float pitch = Current.Pitch + Mathf.DeltaAngle(Current.Pitch, Target.Pitch) * alpha;
            float roll = Current.Roll + Mathf.DeltaAngle(Current.Roll, Target.Roll) * alpha;
            return new Rotator(yaw, pitch, roll).Normalized();
        }

        public static Rotator MoveTowards(Rotator Current, Rotator Target, float DeltaTime, float InterpSpeed) {
            var from = Current.ToVector();
            var to = Target.ToVector();
            // The step is measured along the unit-vector chord, not in degrees, and the result
            // always has roll 0.
            return From(Vector3.MoveTowards(from, to, DeltaTime * InterpSpeed));
        }

        public static Rotator RInterpTo(Rotator Current, Rotator Target, float DeltaTime, float InterpSpeed) {
            // The target is unwrapped to the value nearest Current before interpolating, so a turn
            // from 350 toward 10 heads for 370 rather than going back down.
            float yaw = Current.Yaw + Mathf.DeltaAngle(Current.Yaw, Target.Yaw);
            float pitch = Current.Pitch + Mathf.DeltaAngle(Current.Pitch, Target.Pitch);
            float roll = Current.Roll + Mathf.DeltaAngle(Current.Roll, Target.Roll);
            return new Rotator(
                    FInterpTo(Current.Yaw, yaw, InterpSpeed, DeltaTime),
                    FInterpTo(Current.Pitch, pitch, InterpSpeed, DeltaTime),
                    FInterpTo(Current.Roll, roll, InterpSpeed, DeltaTime)).Normalized();
        }

        /// <summary>
        /// The quotient is Value / (2π), rounded to the nearest integer by truncating after adding
        /// or subtracting 0.5. For Value 4, the quotient rounds to 1 and y = 4 − 2π ≈ −2.283.
        /// Folding y past −π/2 gives −0.858 with sign −1. That yields sin ≈ −0.757 and cos ≈
        /// −0.654, matching sin(4) and cos(4).
        /// </summary>
        private static void SinCos(out float ScalarSin, out float ScalarCos, float Value) {
            // Map Value to y in [-pi,pi], x = 2*pi*quotient + remainder.
            float quotient = (1.0f / Mathf.PI * 0.5f) * Value;

            if (Value >= 0.0f) {
                quotient = (float) ((int) (quotient + 0.5f));
            } else {
                quotient = (float) ((int) (quotient - 0.5f));
            }

            float y = Value - 2.0f * Mathf.PI * quotient;

            // Map y to [-pi/2,pi/2] with sin(y) = sin(Value). 
            float sign;
            if (y > Mathf.PI / 2.0f) {
                y = Mathf.PI - y;
                sign = -1.0f;
            } else if (y < -Mathf.PI / 2.0f) {
                y = -Mathf.PI - y;
                sign = -1.0f;
            } else {
                sign = +1.0f;
            }

            float y2 = y * y;

            // 11-degree minimax approximation
            ScalarSin = (((((-2.3889859e-08f * y2 + 2.7525562e-06f) * y2 - 0.00019840874f) * y2 + 0.0083333310f) * y2 - 0.16666667f) * y2 + 1) * y;

            // 10-degree minimax approximation
            var p = ((((-2.6051615e-07f * y2 + 2.4760495e-05f) * y2 - 0.0013888378f) * y2 + 0.041666638f) * y2 - 0.5f) * y2 + 1.0f;
            ScalarCos = sign * p;
        }
        
        /// <summary>
        /// A zero vector gives all zeros. Roll is always 0, so ToVector(From(v)) returns v
        /// normalized.
        /// </summary>
        public static Rotator From(Vector3 vector) {
            float yaw = Mathf.Atan2(vector.x, vector.z) * Mathf.Rad2Deg;
            float pitch = Mathf.Atan2(vector.y, Mathf.Sqrt(vector.z * vector.z + vector.x * vector.x)) * Mathf.Rad2Deg;
            float roll = 0.0f;
            return new Rotator(yaw, pitch, roll);
        }
        
        public override string ToString() {
            return $"[Yaw: {Yaw} Pitch: {Pitch} Roll: {Roll}]";
        }
        
        public override bool Equals(object obj) {
            if(obj is Rotator val) {
                return m_yaw == val.m_yaw && m_pitch == val.m_pitch && m_roll == val.m_roll;
            }

            return false;
        }

        /// <summary>
        /// Built from the same three fields that Equals compares.
        /// </summary>
        public override int GetHashCode() {
            int hashCode = -1915690177;
            hashCode = hashCode * -1521134295 + m_yaw.GetHashCode();
            hashCode = hashCode * -1521134295 + m_pitch.GetHashCode();
            hashCode = hashCode * -1521134295 + m_roll.GetHashCode();
            return hashCode;
        }
    }
}
