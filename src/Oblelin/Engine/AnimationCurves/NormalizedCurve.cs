/*
 * Serializable wrapper around an AnimationCurve; Evaluate and the implicit conversion both forward
 * to the same wrapped curve instance.
 */
using UnityEngine;

namespace Oblelin.Engine.AnimationCurves
{
    [System.Serializable]
    public struct NormalizedCurve
    {
        [SerializeField]
        private AnimationCurve _curve;

        public float Evaluate(float value)
        {
            return _curve.Evaluate(value);
        }

        public static implicit operator AnimationCurve(NormalizedCurve value)
        {
            return value._curve;
        }
    }
}
