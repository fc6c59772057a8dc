/*
 * Holds a value and raises OnValueChanged on every assignment, even of an equal value; the
 * implicit conversions read the value or wrap one in a new instance without raising the event.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    public class Observed<TProperty>
    {
        public event Action<TProperty> OnValueChanged;
        private TProperty m_value;

        public TProperty Value {
            get => m_value;
            set
            {
                m_value = value;
                OnValueChanged?.Invoke(m_value);
            }
        }

        public static implicit operator TProperty(Observed<TProperty> target) => target.Value;
        public static implicit operator Observed<TProperty>(TProperty value) => new Observed<TProperty>() {m_value = value};
    }
}
