/*
 * Serializable helpers that move a stored Current value toward a target by a bounded step per
 * call. The step is scaled by frame time, a speed and an AnimationCurve evaluated at alpha. Unlike
 * CurveLerp they never overshoot the target. Subclasses cover Vector2, Vector3, Rotator and float.
 */
using System;
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.General.Scripts.Player
{
    [Serializable]
    public abstract class CurveMoveTo<T>
    {
        [SerializeField] T m_current;
        [SerializeField] T m_target;
        [SerializeField] float m_alpha;
        /// <summary>
        /// Speed multiplier in units per second at a curve value of 1; the inspector keeps it at or
        /// above 0.01.
        /// </summary>
        [Min(0.01f)][SerializeField] float m_delta = 1f;
        [SerializeField] AnimationCurve m_curve;
        
        public abstract T MoveTo(T target, float alpha);

        protected AnimationCurve Curve => m_curve;
        protected float Delta => m_delta;
        protected float Alpha { get => m_alpha; set => m_alpha = value; }
        protected T Target { get => m_target; set => m_target = value; }

        public T Current { get => m_current; set => m_current = value; }
        
        /// <summary>
        /// Sets Current first so the move starts from the caller's value.
        /// </summary>
        public T MoveTo(T current, T target, float alpha)
        {
            Current = current;
            return MoveTo(target, alpha);
        }
    }
    
    [Serializable]
    public class V2CurveMoveTo : CurveMoveTo<Vector2>
    {
        public override Vector2 MoveTo(Vector2 target, float alpha)
        {
            // This is the maximum step for this frame: deltaTime 0.02, Delta 5 and a curve value
            // of 1 allow 0.1 units, so a target 1 unit away is reached after 10 such frames.
            var deltaTime = Time.deltaTime * Delta * Curve.Evaluate(Alpha = alpha);
            return Current = Vector2.MoveTowards(Current, Target = target, deltaTime);
        }
    }
    
    [Serializable]
    public class V3CurveMoveTo : CurveMoveTo<Vector3>
    {
        public override Vector3 MoveTo(Vector3 target, float alpha)
        {
            var deltaTime = Time.deltaTime * Delta * Curve.Evaluate(Alpha = alpha);
            return Current = Vector3.MoveTowards(Current, Target = target, deltaTime);
        }
    }

    [Serializable]
    public class RCurveMoveTo : CurveMoveTo<Rotator>
    {
        public override Rotator MoveTo(Rotator target, float alpha)
        {
            var deltaTime = Time.deltaTime * Delta * Curve.Evaluate(Alpha = alpha);
            Target = target;
            // Moves through vector form, and like the other variants stores the result
            // in Current.
            return Current = Rotator.From(Vector3.MoveTowards(Current.ToVector(), Target.ToVector(), deltaTime));
        }
    }
    
    [Serializable]
    public class FCurveMoveTo : CurveMoveTo<float>
    {
        public override float MoveTo(float target, float alpha)
        {
            var deltaTime = Time.deltaTime * Delta * Curve.Evaluate(Alpha = alpha);
            return Current = Mathf.MoveTowards(Current, Target = target, deltaTime);
        }
    }
}
