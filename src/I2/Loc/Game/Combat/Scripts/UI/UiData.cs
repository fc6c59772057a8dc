/*
 * Non-generic base of serialized UI data: a key, a type tag and a value type set only by the
 * constructor, with typed reads left to the generic subclass.
 */
using System;
using UnityEngine;

namespace I2.Loc.Game.Combat.Scripts.UI
{
    [Serializable]
    public abstract class UiData
    {
        [SerializeField]
        private UiDataKey m_key;
        [SerializeField]
        private UiDataType m_type;

        public UiDataType     Type      => m_type;
        public UiDataKey      Key       => m_key;
        public Type           ValueType { get; }

        public UiData(UiDataType type, Type valueType)
        {
            m_type    = type;
            ValueType = valueType;
        }

        public abstract T GetValue<T>();
        public abstract bool TryGetValue<T>(out T value);
    }
}
