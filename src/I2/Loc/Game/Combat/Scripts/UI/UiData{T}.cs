using System;
using UnityEngine;

namespace I2.Loc.Game.Combat.Scripts.UI
{
    /// <summary>
    /// Typed entry holding a single serialized value of type T.
    /// </summary>
    [Serializable]
    public abstract class UiData<T> : UiData
    {
        [SerializeField]
        private T m_value;

        public T Value => m_value;

        /// <summary>
        /// Casting through object throws InvalidCastException when W does not match T; boxing
        /// allows exact value-type matches only.
        /// </summary>
        public override W GetValue<W>() => (W)(object)Value;

        /// <summary>
        /// The safe form of GetValue: false, with value left default, when the stored value is not
        /// a W.
        /// </summary>
        public override bool TryGetValue<W>(out W value)
        {
            if (Value is W result)
            {
                value = result;
                return true;
            }

            value = default;
            return false;
        }

        /// <summary>
        /// Records typeof(T) so callers can check ValueType before calling GetValue.
        /// </summary>
        protected UiData(UiDataType type) : base(type, typeof(T)) { }
    }
}
