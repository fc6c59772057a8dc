/*
 * Formats a number according to a ValueFormat and writes it to a TextTarget, either directly or as
 * a DOTween count between two integers.
 */
using Oblelin.Engine.General;
using DG.Tweening;
using System;
using System.Globalization;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [Serializable]
    [BoxProperty]
    public struct NumberTarget
    {
        public TextTarget Target;
        public ValueFormat Format;
        public void SetEnable(bool enable) => Target.SetEnable(enable);
        public void ResetColor() => Target.ResetColor();
        public void SetColor(Color color) => Target.SetColor(color);
        /// <summary>
        /// The int converts implicitly to float, so both overloads share GetText.
        /// </summary>
        public void Set(int value) => Target.Set(GetText(value));
        public void Set(float value) => Target.Set(GetText(value));
        public Tween IncrementalSet(int start, int end, TweenParameter parameter)
        {
            // Copies the struct, since a lambda inside a struct cannot capture this; each tween
            // step writes through the copy.
            var setter = this;
            return DOTween.To(()=> start,(newValue) =>
            {
                start = newValue;
                setter.Set(start);
            }, end, parameter.Duration).ApplyParameter(parameter);
        }

        /// <summary>
        /// Invariant culture throughout: 0.25 gives "25.00%" for Percent, "25%" for DecimalPercent
        /// and "0.25" for TwoPoint; DecimalSigned adds "+" to zero and positives, so 3 gives "+3".
        /// </summary>
        private string GetText(float value)
        {
            switch (Format)
            {
                case ValueFormat.Decimal:               return value.ToString("F0", CultureInfo.InvariantCulture);
                case ValueFormat.Percent:               return (value*100).ToString("F", CultureInfo.InvariantCulture) + "%";
                case ValueFormat.DecimalPercent:        return (value*100).ToString("F0", CultureInfo.InvariantCulture) + "%";
                case ValueFormat.TwoPoint:              return value.ToString("F", CultureInfo.InvariantCulture);
                case ValueFormat.DecimalSigned:         return (value<0?"":"+") + value.ToString("F0", CultureInfo.InvariantCulture);
                case ValueFormat.DecimalAbsolute:       return Mathf.Abs(value).ToString("F0", CultureInfo.InvariantCulture)??"";
                case ValueFormat.DecimalPercentAbsolute: return Mathf.Abs(value*100).ToString("F0", CultureInfo.InvariantCulture) + "%";
                // The fallback formats with the current culture.
                default: return value.ToString();
            }
        }
    }
}
