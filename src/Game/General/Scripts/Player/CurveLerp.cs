/*
 * Serializable helpers that ease a stored Current value toward a target. The blend fraction comes
 * from an AnimationCurve evaluated at alpha. Subclasses supply the Vector2, Vector3, Rotator and
 * float versions.
 */
using System;
using Oblelin.Engine;
using UnityEngine;

namespace Game.General.Scripts.Player
{
    [Serializable]
    public abstract class CurveLerp<T>
    {
        [SerializeField] T m_current;
        [SerializeField] T m_target;
        [SerializeField] float m_alpha;
        [SerializeField] AnimationCurve m_curve;
        
        public abstract T Lerp(T target, float alpha);

        protected AnimationCurve Curve => m_curve;
        protected float Alpha { get => m_alpha; set => m_alpha = value; }
        protected T Target { get => m_target; set => m_target = value; }

        public T Current { get => m_current; set => m_current = value; }
        
        /// <summary>
        /// Overwrites Current first so the blend starts from the caller's value rather than the
        /// stored one.
        /// </summary>
        public T Lerp(T current, T target, float alpha)
        {
            Current = current;
            return Lerp(target, alpha);
        }
    }
    
    [Serializable]
    public class V2CurveLerp : CurveLerp<Vector2>
    {
        public override Vector2 Lerp(Vector2 target, float alpha)
        {
            // The result is stored back in Current, so repeated calls with the same alpha close in
            // geometrically: a curve value of 0.5 takes 0 toward 10 to 5, then to 7.5. Target and
            // Alpha are saved only as serialized state.
            Current = Vector2.Lerp(Current, Target = target, Curve.Evaluate(Alpha = alpha));
            return Current;
        }
    }
    
    [Serializable]
    public class V3CurveLerp : CurveLerp<Vector3>
    {
        public override Vector3 Lerp(Vector3 target, float alpha)
        {
            Current = Vector3.Lerp(Current, Target = target, Curve.Evaluate(Alpha = alpha));
            return Current;
        }
    }

    [Serializable]
    public class RCurveLerp : CurveLerp<Rotator>
    {
        public override Rotator Lerp(Rotator target, float alpha)
        {
            Current = Rotator.Lerp(Current, Target = target, Curve.Evaluate(Alpha = alpha));
            return Current;
        }
    }
    
    [Serializable]
    public class FCurveLerp : CurveLerp<float>
    {
        public override float Lerp(float target, float alpha)
        {
            Current = Mathf.Lerp(Current, Target = target, Curve.Evaluate(Alpha = alpha));
            return Current;
        }
    }
}
